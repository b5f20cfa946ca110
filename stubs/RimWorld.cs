// Stands in for the game's RimWorld namespace; the game brings the real ones.
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RimWorld
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DefOf : Attribute
    {
    }

    [DefOf]
    public static class DamageDefOf
    {
        public static DamageDef Cut;
    }

    [DefOf]
    public static class SoundDefOf
    {
        public static SoundDef Execute_Cut;
        public static SoundDef Thunder_OnMap;
    }

    [DefOf]
    public static class ThingDefOf
    {
        public static ThingDef Hive;
        public static ThingDef TunnelHiveSpawner;
    }

    [DefOf]
    public static class MessageTypeDefOf
    {
        public static MessageTypeDef NeutralEvent;
    }

    public class Faction
    {
        private readonly List<Faction> hostiles = new List<Faction>();

        public void SetHostileTo(Faction other)
        {
            hostiles.Add(other);
            other.hostiles.Add(this);
        }

        public bool HostileTo(Faction other) => hostiles.Contains(other);
    }

    // Shows nothing: prints each message and keeps it in Shown.
    public static class Messages
    {
        public static readonly List<(string text, Thing lookTarget)> Shown = new List<(string, Thing)>();

        public static void Message(string text, Thing lookTargets, MessageTypeDef def, bool historical = true)
        {
            Shown.Add((text, lookTargets));
            Console.WriteLine($"Message ({def}): {text}");
        }
    }

    public enum QualityCategory
    {
        Awful,
        Poor,
        Normal,
        Good,
        Excellent,
        Masterwork,
        Legendary
    }

    public enum ArtGenerationContext
    {
        Outsider
    }

    public class CompQuality : ThingComp
    {
        public QualityCategory Quality { get; private set; } = QualityCategory.Normal;

        public void SetQuality(QualityCategory q, ArtGenerationContext source)
        {
            Quality = q;
        }
    }

    public class CompUsable : ThingComp
    {
        // Each use effect runs, highest OrderPriority first.
        public void UsedBy(Pawn p)
        {
            foreach (CompUseEffect effect in parent.comps.OfType<CompUseEffect>().OrderByDescending(e => e.OrderPriority).ToList())
            {
                effect.DoEffect(p);
            }
        }
    }

    public abstract class CompUseEffect : ThingComp
    {
        public virtual float OrderPriority => 0f;

        public virtual void DoEffect(Pawn usedBy)
        {
        }
    }

    public class CompUseEffect_PlaySound : CompUseEffect
    {
    }

    public class Bullet : Projectile
    {
        // Damages what it hit, then is gone.
        protected override void Impact(Thing hitThing, bool blockedByShield = false)
        {
            hitThing?.TakeDamage(new DamageInfo(def.projectile.damageDef, DamageAmount, ArmorPenetration, -1f, launcher, null, equipmentDef));
            base.Impact(hitThing, blockedByShield);
        }
    }

    public class StorytellerDef : Def
    {
    }

    public class Difficulty
    {
        public float threatScale = 1f;
    }

    public class Storyteller
    {
        public StorytellerDef def;
        public Difficulty difficulty = new Difficulty();
    }

    public static class GenDate
    {
        public const int TicksPerDay = 60000;

        public static int DaysPassed => Find.TickManager.TicksGame / TicksPerDay;
    }

    public class IncidentParms
    {
        public object target;
    }

    public class IncidentDef : Def
    {
        public Type workerClass;
        private IncidentWorker workerInt;

        public IncidentWorker Worker
        {
            get
            {
                workerInt = workerInt ?? (IncidentWorker)Activator.CreateInstance(workerClass);
                workerInt.def = this;
                return workerInt;
            }
        }
    }

    public class IncidentWorker
    {
        public IncidentDef def;

        /// <summary>
        /// The stub goes straight to CanFireNowSub, whereas the game first checks other conditions
        /// on the def and the target.
        /// </summary>
        public bool CanFireNow(IncidentParms parms) => CanFireNowSub(parms);

        public bool TryExecute(IncidentParms parms) => TryExecuteWorker(parms);

        protected virtual bool CanFireNowSub(IncidentParms parms) => true;

        protected virtual bool TryExecuteWorker(IncidentParms parms) => false;
    }

    public static class HiveUtility
    {
        public static int TotalSpawnedHivesCount(Map map) => map.spawnedThings.Count(t => t.def == ThingDefOf.Hive);
    }

    public static class InfestationUtility
    {
        // Spawns hiveCount tunnels on the cells nearest the given one; returns the first, or null.
        public static Thing SpawnTunnels(int hiveCount, Map map, bool spawnAnywhereIfNoGoodCell = false, bool ignoreRoofedRequirement = false, string questTag = null, IntVec3? overrideLoc = null, float? insectsPoints = null)
        {
            IntVec3 loc = overrideLoc ?? DropCellFinder.FindRaidDropCenterDistant(map);
            return loc.CellsByDistance(map).Take(hiveCount).Select(c => GenSpawn.Spawn(ThingMaker.MakeThing(ThingDefOf.TunnelHiveSpawner), c, map)).ToList().FirstOrDefault();
        }
    }

    public static class DropCellFinder
    {
        /// <summary>
        /// The stub picks any cell of the map at random, whereas the game looks for a centre far
        /// from the colony.
        /// </summary>
        public static IntVec3 FindRaidDropCenterDistant(Map map, bool allowRoofed = false) => new IntVec3(Rand.Range(0, map.Size.x), 0, Rand.Range(0, map.Size.z));
    }

    public static class RCellFinder
    {
        /// <summary>
        /// The stub adds a random offset of up to 5 cells on each axis with no bounds or roof
        /// check, unlike the game's search for a fitting position.
        /// </summary>
        public static IntVec3 FindSiegePositionFrom(IntVec3 entrySpot, Map map, bool allowRoofed = false, bool errorOnFail = true) => entrySpot + new IntVec3(Rand.Range(-5, 6), 0, Rand.Range(-5, 6));
    }
}
