// Stands in for the game's session, map and clock (Verse); the game brings the real ones.
using System;
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using UnityEngine;

namespace Verse
{
    public class Game
    {
        public TickManager tickManager = new TickManager();
        public Storyteller storyteller = new Storyteller();
        public List<Map> Maps = new List<Map>();
    }

    public static class Current
    {
        public static Game Game;
    }

    public static class Find
    {
        public static TickManager TickManager => Current.Game.tickManager;

        public static Storyteller Storyteller => Current.Game.storyteller;
    }

    public class TickManager
    {
        public int TicksGame;

        public void DoSingleTick()
        {
            TicksGame++;
            // Every spawned thing ticks on every tick here, whereas the game ticks a thing by its
            // def's tickerType, so rare and long tickers tick far less often.
            foreach (Thing thing in Current.Game.Maps.SelectMany(map => map.spawnedThings).ToList())
            {
                if (thing.Spawned)
                {
                    thing.Tick();
                }
            }
        }
    }

    public class Map
    {
        public readonly IntVec3 Size;
        public readonly bool[,] fogGrid;
        public readonly List<Thing> spawnedThings = new List<Thing>();
        public readonly MapPawns mapPawns;

        public Map(int sizeX, int sizeZ)
        {
            Size = new IntVec3(sizeX, 1, sizeZ);
            fogGrid = new bool[sizeX, sizeZ];
            mapPawns = new MapPawns();
        }

        public IEnumerable<IntVec3> AllCells => Enumerable.Range(0, Size.x * Size.z).Select(i => new IntVec3(i % Size.x, 0, i / Size.x));
    }

    public class MapPawns
    {
        public readonly List<Pawn> AllPawnsSpawned = new List<Pawn>();
    }

    public static class Rand
    {
        private static System.Random random = new System.Random();

        public static int Seed
        {
            // The stub builds a new System.Random for each seed, so a seed gives .NET's sequence
            // and not the game's own.
            set { random = new System.Random(value); }
        }

        public static float Value => (float)random.NextDouble();

        // The max is left out.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // Prints each message.
    public static class Log
    {
        public static void Message(string text)
        {
            Console.WriteLine("Log: " + text);
        }
    }

    public enum LoadSaveMode
    {
        Inactive,
        Saving,
        LoadingVars
    }

    public static class Scribe
    {
        public static LoadSaveMode mode;
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    }

    public static class Scribe_Values
    {
        // Saving keeps the value by its label; loading reads it back, or the default.
        public static void Look<T>(ref T value, string label, T defaultValue = default, bool forceSave = false)
        {
            if (Scribe.mode == LoadSaveMode.Saving)
            {
                // Every value is stored here, whereas the game's saving skips a value equal to the
                // default unless forceSave is set.
                Scribe.values[label] = value;
            }
            else if (Scribe.mode == LoadSaveMode.LoadingVars)
            {
                value = Scribe.values.TryGetValue(label, out object saved) ? (T)saved : defaultValue;
            }
        }
    }

    public static class LightningBoltMeshPool
    {
        public static Mesh RandomBoltMesh => new Mesh();
    }

    public static class MatLoader
    {
        public static Material LoadMat(string matPath) => new Material { name = matPath, color = new Color { r = 1f, g = 1f, b = 1f, a = 1f } };
    }

    public static class FadedMaterialPool
    {
        public static Material FadedVersionOf(Material mat, float alpha)
        {
            Material faded = new Material { name = mat.name, color = mat.color };
            faded.color.a = alpha;
            return faded;
        }
    }
}

namespace Verse.Sound
{
    // Plays nothing: each sound is printed and kept in Played with its cell.
    public static class SoundStarter
    {
        public static readonly List<(SoundDef def, IntVec3 cell)> Played = new List<(SoundDef, IntVec3)>();

        public static void PlayOneShot(this SoundDef soundDef, TargetInfo info)
        {
            Played.Add((soundDef, info.Cell));
            Console.WriteLine($"Sound {soundDef} at {info.Cell}");
        }
    }
}
