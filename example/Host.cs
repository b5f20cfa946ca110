// Plays the game's part for the example and the tests.
using System;
using System.IO;
using System.Linq;
using RimWorld;
using UnityEngine;
using Verse;
using Verse.Sound;

namespace Example
{
    /// <summary>
    /// Every helper but Make and Played works on GameMap, so NewGame must run before Spawn, Pawn,
    /// Fire, Tick or Count.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// The static constructor makes these two factions hostile to each other. HostileTo only
        /// checks that list, so neither faction is hostile to itself.
        /// </summary>
        public static readonly Faction Colony = new Faction();
        public static readonly Faction Enemies = new Faction();

        /// <summary>
        /// Runs once, before Host is first used, so the mod's assembly and defs are loaded and
        /// every DefOf field is filled before any game exists.
        /// </summary>
        static Host()
        {
            string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
            // Both folders go in one call because DefLoader resolves def names only after every
            // folder is read, so a def in either folder may name a def in the other.
            DefLoader.LoadFolders(Path.Combine(root, "stubs"), root);
            Colony.SetHostileTo(Enemies);
        }

        public static Map GameMap { get; private set; }

        public static Map NewGame()
        {
            Current.Game = new Game();
            Current.Game.storyteller.def = DefDatabase<StorytellerDef>.GetNamed("CalicatCozy");
            GameMap = new Map(50, 50);
            Current.Game.Maps.Add(GameMap);
            // These recorders are static and outlive a game, so they are emptied here and each
            // run's counts start at zero.
            SoundStarter.Played.Clear();
            Messages.Shown.Clear();
            Graphics.Drawn.Clear();
            return GameMap;
        }

        public static Thing Make(string defName) => ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed(defName));

        public static Thing Spawn(string defName, int x, int z) => GenSpawn.Spawn(Make(defName), new IntVec3(x, 0, z), GameMap);

        public static Pawn Pawn(int x, int z, Faction faction, string weapon = null, string race = "Alien_Nyaron")
        {
            // The race def's thing class must be Pawn or derive from it, or this cast throws.
            Pawn pawn = (Pawn)Spawn(race, x, z);
            pawn.SetFaction(faction);
            if (weapon != null)
            {
                pawn.equipment.AddEquipment((ThingWithComps)Make(weapon));
            }
            return pawn;
        }

        // The projectile flies until it is gone, for a minute at most.
        public static Projectile Fire(Pawn shooter, LocalTargetInfo target)
        {
            // The shooter needs a primary weapon whose first verb names a projectile.
            ThingWithComps gun = shooter.equipment.Primary;
            Projectile projectile = (Projectile)GenSpawn.Spawn(ThingMaker.MakeThing(gun.def.verbs[0].defaultProjectile), shooter.Position, GameMap);
            projectile.Launch(shooter, shooter.Position.ToVector3Shifted(), target, target, gun);
            // If a projectile is still flying when the limit runs out, it is returned still
            // spawned.
            for (int i = 0; i < 3600 && !projectile.Destroyed; i++)
            {
                Tick(1);
            }
            return projectile;
        }

        public static void Tick(int ticks)
        {
            for (int i = 0; i < ticks; i++)
            {
                Find.TickManager.DoSingleTick();
                // ToList copies the list first, so a Draw that spawns or despawns things does not
                // break the loop.
                GameMap.spawnedThings.ToList().ForEach(thing => thing.Draw());
            }
        }

        /// <summary>
        /// Counts plays by def name since the last NewGame.
        /// </summary>
        public static int Played(string soundDef) => SoundStarter.Played.Count(p => p.def.defName == soundDef);

        public static int Count(string defName) => GameMap.spawnedThings.Count(t => t.def.defName == defName);
    }
}
