// Stands in for the game's things (Verse); the game brings the real ones.
using System;
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using UnityEngine;
using Verse.Sound;

namespace Verse
{
    public enum DestroyMode
    {
        Vanish
    }

    public enum ThingPlaceMode
    {
        Near
    }

    public class Thing
    {
        public ThingDef def;
        public IntVec3 Position;
        public Map Map;
        /// <summary>
        /// Every thing, pawns included, starts here with 100 hit points. In the game, a def's
        /// MaxHitPoints sets this, and pawns take damage in body parts instead.
        /// </summary>
        public int HitPoints = 100;
        public bool Destroyed;
        public ThingDef Stuff;

        public Faction Faction { get; private set; }

        public bool Spawned => Map != null;

        public IntVec3 PositionHeld => Position;

        public void SetFaction(Faction newFaction)
        {
            Faction = newFaction;
        }

        public virtual void Tick()
        {
        }

        public virtual void Draw()
        {
        }

        public virtual void ExposeData()
        {
        }

        public void DeSpawn()
        {
            Map.spawnedThings.Remove(this);
            Map.mapPawns.AllPawnsSpawned.Remove(this as Pawn);
            Map = null;
        }

        public void Destroy(DestroyMode mode = DestroyMode.Vanish)
        {
            Destroyed = true;
            if (Spawned)
            {
                DeSpawn();
            }
        }

        public virtual void Kill()
        {
            Destroy();
        }

        public DamageWorker.DamageResult TakeDamage(DamageInfo dinfo)
        {
            // The amount comes straight off the hit points, ignoring armour and the damage def,
            // whereas the game routes damage through the def's DamageWorker.
            HitPoints -= (int)dinfo.Amount;
            if (HitPoints <= 0 && Spawned)
            {
                Kill();
            }
            return new DamageWorker.DamageResult { totalDamageDealt = dinfo.Amount };
        }
    }

    public class ThingWithComps : Thing
    {
        public List<ThingComp> comps = new List<ThingComp>();

        public override void Tick()
        {
            comps.ForEach(comp => comp.CompTick());
        }

        public override void Draw()
        {
            comps.ForEach(comp => comp.PostDraw());
        }

        public override void ExposeData()
        {
            comps.ForEach(comp => comp.PostExposeData());
        }
    }

    public class CompProperties
    {
        public Type compClass = typeof(ThingComp);
    }

    public class ThingComp
    {
        public ThingWithComps parent;
        public CompProperties props;

        public virtual void CompTick()
        {
        }

        public virtual void PostDraw()
        {
        }

        public virtual void PostExposeData()
        {
        }
    }

    public static class ThingCompUtility
    {
        public static T TryGetComp<T>(this Thing thing) where T : ThingComp => (thing as ThingWithComps)?.comps.OfType<T>().FirstOrDefault();
    }

    public static class ThingMaker
    {
        public static Thing MakeThing(ThingDef def, ThingDef stuff = null)
        {
            Thing thing = (Thing)Activator.CreateInstance(def.thingClass);
            thing.def = def;
            thing.Stuff = stuff;
            if (thing is ThingWithComps withComps)
            {
                foreach (CompProperties props in def.comps)
                {
                    ThingComp comp = (ThingComp)Activator.CreateInstance(props.compClass);
                    comp.parent = withComps;
                    comp.props = props;
                    withComps.comps.Add(comp);
                }
            }
            return thing;
        }
    }

    public static class GenSpawn
    {
        public static Thing Spawn(Thing newThing, IntVec3 loc, Map map)
        {
            newThing.Position = loc;
            newThing.Map = map;
            // No SpawnSetup runs here as it does in the game, and the cell is not checked.
            map.spawnedThings.Add(newThing);
            if (newThing is Pawn pawn)
            {
                map.mapPawns.AllPawnsSpawned.Add(pawn);
            }
            return newThing;
        }
    }

    public static class GenPlace
    {
        // Near: the cell itself, else the nearest in-bounds cell with no other item.
        public static bool TryPlaceThing(Thing thing, IntVec3 center, Map map, ThingPlaceMode mode, Action<Thing, int> placedAction = null, Predicate<IntVec3> nearPlaceValidator = null, Rot4 rot = default)
        {
            // The mode, placedAction and nearPlaceValidator are all ignored here, whereas the game
            // calls placedAction after placing and only uses cells the validator accepts.
            IntVec3 cell = center.CellsByDistance(map).First(c => !c.GetThingList(map).Any(t => t.def.category == ThingCategory.Item));
            GenSpawn.Spawn(thing, cell, map);
            return true;
        }
    }

    public static class MoteMaker
    {
        public static Thing MakeStaticMote(IntVec3 cell, Map map, ThingDef moteDef, float scale = 1f)
        {
            return GenSpawn.Spawn(ThingMaker.MakeThing(moteDef), cell, map);
        }

        // The line's mote stands at its midpoint.
        public static void MakeConnectingLine(Vector3 start, Vector3 end, ThingDef moteType, Map map, float width = 1f)
        {
            GenSpawn.Spawn(ThingMaker.MakeThing(moteType), ((start + end) / 2f).ToIntVec3(), map);
        }
    }

    public struct DamageInfo
    {
        public enum SourceCategory
        {
            ThingOrUnknown
        }

        public float Amount;

        public DamageInfo(DamageDef def, float amount, float armorPenetration = 0f, float angle = -1f, Thing instigator = null, object hitPart = null, ThingDef weapon = null, SourceCategory category = SourceCategory.ThingOrUnknown, Thing intendedTarget = null)
        {
            Amount = amount;
        }
    }

    public class DamageWorker
    {
        public class DamageResult
        {
            public float totalDamageDealt;
        }
    }

    public class Pawn : ThingWithComps
    {
        public bool Dead;
        public bool Downed;
        public Pawn_HealthTracker health = new Pawn_HealthTracker();
        public Pawn_EquipmentTracker equipment = new Pawn_EquipmentTracker();

        public Pawn_MeleeVerbs meleeVerbs => new Pawn_MeleeVerbs { pawn = this };

        public override void Tick()
        {
            base.Tick();
            health.HealthTick();
        }

        public override void Kill()
        {
            // No corpse is left, unlike in the game. Hediff comps still hear of the death before
            // the pawn is despawned.
            Dead = true;
            foreach (HediffWithComps hediff in health.hediffSet.hediffs.OfType<HediffWithComps>())
            {
                hediff.comps.ForEach(comp => comp.Notify_PawnDied());
            }
            DeSpawn();
        }
    }

    public class Pawn_EquipmentTracker
    {
        public ThingWithComps Primary { get; private set; }

        public void AddEquipment(ThingWithComps newEq)
        {
            Primary = newEq;
        }
    }

    public class Pawn_MeleeVerbs
    {
        public Pawn pawn;

        // The verb of the maneuver that the primary weapon's tool is capable of.
        public bool TryMeleeAttack(Thing target)
        {
            Tool tool = pawn.equipment.Primary.def.tools[0];
            ManeuverDef maneuver = DefDatabase<ManeuverDef>.AllDefs.First(m => tool.capacities.Contains(m.requiredCapacity));
            Verb_MeleeAttack verb = (Verb_MeleeAttack)Activator.CreateInstance(maneuver.verb.verbClass);
            verb.verbProps = maneuver.verb;
            verb.tool = tool;
            verb.caster = pawn;
            return verb.TryStartCastOn(target);
        }
    }

    public class Pawn_HealthTracker
    {
        public HediffSet hediffSet = new HediffSet();

        public void AddHediff(Hediff hediff, object part = null, DamageInfo? dinfo = null)
        {
            hediffSet.hediffs.Add(hediff);
        }

        public void HealthTick()
        {
            hediffSet.hediffs.ToList().ForEach(hediff => hediff.Tick());
            hediffSet.hediffs.RemoveAll(hediff => hediff.Severity <= 0f);
        }
    }

    public class HediffSet
    {
        public List<Hediff> hediffs = new List<Hediff>();

        public Hediff GetFirstHediffOfDef(HediffDef def, bool mustBeVisible = false) => hediffs.FirstOrDefault(h => h.def == def);
    }

    public class Hediff
    {
        public HediffDef def;
        public Pawn pawn;

        public float Severity { get; set; }

        public virtual void Tick()
        {
        }
    }

    public class HediffWithComps : Hediff
    {
        public List<HediffComp> comps = new List<HediffComp>();

        public override void Tick()
        {
            float severityAdjustment = 0f;
            foreach (HediffComp comp in comps)
            {
                comp.CompPostTick(ref severityAdjustment);
            }
            Severity += severityAdjustment;
        }
    }

    public class HediffCompProperties
    {
        public Type compClass;
    }

    public class HediffComp
    {
        public HediffWithComps parent;
        public HediffCompProperties props;

        public virtual void CompPostTick(ref float severityAdjustment)
        {
        }

        public virtual void Notify_PawnDied()
        {
        }
    }

    public class HediffCompProperties_SeverityPerDay : HediffCompProperties
    {
        public float severityPerDay;

        public HediffCompProperties_SeverityPerDay()
        {
            compClass = typeof(HediffComp_SeverityPerDay);
        }
    }

    public class HediffComp_SeverityPerDay : HediffComp
    {
        public override void CompPostTick(ref float severityAdjustment)
        {
            // Here severity changes on every tick by severityPerDay / 60000. For example, −1 a day
            // takes a severity of 1 to 0 in 60000 ticks. The game adds 200 ticks' worth once every
            // 200 ticks.
            severityAdjustment += ((HediffCompProperties_SeverityPerDay)props).severityPerDay / GenDate.TicksPerDay;
        }
    }

    public static class HediffMaker
    {
        public static Hediff MakeHediff(HediffDef def, Pawn pawn, object partRecord = null)
        {
            Hediff hediff = (Hediff)Activator.CreateInstance(def.hediffClass);
            hediff.def = def;
            hediff.pawn = pawn;
            if (hediff is HediffWithComps withComps)
            {
                foreach (HediffCompProperties props in def.comps)
                {
                    HediffComp comp = (HediffComp)Activator.CreateInstance(props.compClass);
                    comp.parent = withComps;
                    comp.props = props;
                    withComps.comps.Add(comp);
                }
            }
            return hediff;
        }
    }

    public class TargetingParameters
    {
        public bool canTargetPawns = true;

        public bool CanTarget(Thing targ) => canTargetPawns || !(targ is Pawn);
    }

    public abstract class Verb
    {
        public VerbProperties verbProps;
        public Tool tool;
        public Thing caster;

        public Pawn CasterPawn => caster as Pawn;
    }

    public abstract class Verb_MeleeAttack : Verb
    {
        public bool TryStartCastOn(LocalTargetInfo castTarg)
        {
            // Damage lands at once and always hits here, whereas in the game a verb first waits
            // out its warmup and the hit can miss.
            ApplyMeleeDamageToTarget(castTarg);
            return true;
        }

        protected abstract DamageWorker.DamageResult ApplyMeleeDamageToTarget(LocalTargetInfo target);
    }

    public class Projectile : ThingWithComps
    {
        protected Thing launcher;
        protected Vector3 origin;
        protected Vector3 destination;
        protected LocalTargetInfo usedTarget;
        protected LocalTargetInfo intendedTarget;
        protected ThingDef equipmentDef;

        public Vector3 ExactPosition { get; private set; }

        public int DamageAmount => def.projectile.damageAmountBase;

        public float ArmorPenetration => def.projectile.armorPenetrationBase;

        public void Launch(Thing launcher, Vector3 origin, LocalTargetInfo usedTarget, LocalTargetInfo intendedTarget, Thing equipment = null)
        {
            this.launcher = launcher;
            this.origin = origin;
            this.usedTarget = usedTarget;
            this.intendedTarget = intendedTarget;
            equipmentDef = equipment?.def;
            destination = usedTarget.Cell.ToVector3Shifted();
            ExactPosition = origin;
        }

        // Flies speed cells a tick, then hits the target if still there, else a pawn on its cell.
        public override void Tick()
        {
            base.Tick();
            Vector3 left = destination - ExactPosition;
            // In the game a projectile moves speed / 100 cells a tick and can hit things along its
            // path. Here it covers speed cells a tick and only touches its end cell.
            if (left.magnitude > def.projectile.speed)
            {
                ExactPosition += left * (def.projectile.speed / left.magnitude);
                Position = ExactPosition.ToIntVec3();
                return;
            }
            ExactPosition = destination;
            IntVec3 cell = usedTarget.Cell;
            Thing target = usedTarget.Thing;
            Impact(target != null && target.Spawned && target.Position.Equals(cell) ? target : cell.GetFirstPawn(Map));
        }

        protected virtual void Impact(Thing hitThing, bool blockedByShield = false)
        {
            Destroy();
        }
    }

    public class Projectile_Explosive : Projectile
    {
        protected override void Impact(Thing hitThing, bool blockedByShield = false)
        {
            Explode();
        }

        protected virtual void Explode()
        {
            Map map = Map;
            Destroy();
            GenExplosion.DoExplosion(Position, map, def.projectile.explosionRadius, def.projectile.damageDef, launcher, DamageAmount, ArmorPenetration, def.projectile.soundExplode);
        }
    }

    public static class GenExplosion
    {
        // Damages every thing within the radius of the centre and plays the sound.
        public static void DoExplosion(IntVec3 center, Map map, float radius, DamageDef damType, Thing instigator, int damAmount = -1, float armorPenetration = -1f, SoundDef explosionSound = null, ThingDef weapon = null, ThingDef projectile = null, Thing intendedTarget = null, ThingDef postExplosionSpawnThingDef = null, float postExplosionSpawnChance = 0f, int postExplosionSpawnThingCount = 1, object postExplosionGasType = null, bool applyDamageToExplosionCellsNeighbors = false, ThingDef preExplosionSpawnThingDef = null, float preExplosionSpawnChance = 0f, int preExplosionSpawnThingCount = 1, float chanceToStartFire = 0f, bool damageFalloff = false, float? direction = null)
        {
            // All damage lands at once and walls do not stop it. Damage falloff, fire chance and
            // the pre- and post-explosion spawns are ignored. The game spreads a blast over
            // several ticks and keeps it out of cells its walls cover.
            foreach (Thing thing in map.spawnedThings.Where(t => t.Position.DistanceTo(center) <= radius).ToList())
            {
                thing.TakeDamage(new DamageInfo(damType, damAmount, armorPenetration, -1f, instigator, null, weapon));
            }
            explosionSound?.PlayOneShot(new TargetInfo(center, map));
        }
    }
}
