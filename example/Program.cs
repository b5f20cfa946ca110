// The start: sets each job of the mod going through Host and prints what happened.
using System;
using System.Linq;
using System.Reflection;
using RimWorld;
using Verse;
using static Example.Host;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Map map = NewGame();
            // By now Host's static constructor has loaded the mod's assembly, so First finds the
            // assembly with Nyaron.NyaronDefof, or throws if none has it. Each value prints
            // through Def.ToString, which gives its defName.
            foreach (FieldInfo field in AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Nyaron.NyaronDefof")).First(t => t != null).GetFields())
            {
                Console.WriteLine($"NyaronDefof.{field.Name} = {field.GetValue(null)}");
            }

            Console.WriteLine("\n== Lightbringer on an enemy beside two enemies and an ally");
            // The caster stands just south of pawns[0]. (11, 11) and (9, 11) are its diagonal
            // neighbours, and the ally at (9, 10) is its west neighbour.
            Pawn caster = Pawn(10, 9, Colony, "Nr_Lightbringer");
            Pawn[] pawns = { Pawn(10, 10, Enemies), Pawn(11, 11, Enemies), Pawn(9, 11, Enemies), Pawn(9, 10, Colony) };
            caster.meleeVerbs.TryMeleeAttack(pawns[0]);
            Print(pawns);
            while (Count("ThunderStrike") > 0)
            {
                Tick(1);
            }
            Console.WriteLine($"Bolts gone at tick {Find.TickManager.TicksGame}");

            Console.WriteLine("\n== Upgrade kit on an Excellent, then a Legendary bow; item box");
            Pawn user = Pawn(10, 30, Colony, "Nr_StalkerBow");
            CompQuality quality = user.equipment.Primary.TryGetComp<CompQuality>();
            foreach (QualityCategory start in new[] { QualityCategory.Excellent, QualityCategory.Legendary })
            {
                // Quality is set afresh before each kit, so the second kit starts from Legendary
                // and not from what the first kit left.
                quality.SetQuality(start, ArtGenerationContext.Outsider);
                Thing kit = Spawn("Nr_UpgradeKit", 10, 30);
                kit.TryGetComp<CompUsable>().UsedBy(user);
                Console.WriteLine($"{start} bow: {quality.Quality}; kit used up: {kit.Destroyed}");
            }
            Thing box = Spawn("Nr_ItemBox", 10, 30);
            // This snapshot lets Except keep only what the box adds. Single throws unless the box
            // adds exactly one thing.
            Thing[] before = map.spawnedThings.ToArray();
            box.TryGetComp<CompUsable>().UsedBy(user);
            Thing item = map.spawnedThings.Except(before).Single();
            Console.WriteLine($"Box: {item.def} of quality {item.TryGetComp<CompQuality>()?.Quality} at {item.Position}");

            Console.WriteLine("\n== Stalker bow at an enemy among seven allies and a colonist");
            Pawn target = Pawn(30, 30, Enemies);
            // The pawns stand at x 27 to 34 on row 31, just north of the target at (30, 30).
            // Indices 0 to 6 are enemies and index 7, at (34, 31), is the colonist. For example, i
            // = 3 gives (30, 31), right above the target.
            pawns = Enumerable.Range(0, 8).Select(i => Pawn(27 + i, 31, i < 7 ? Enemies : Colony)).ToArray();
            // With this seed the roll lands the mark.
            Rand.Seed = 2;
            // The shooter stands 8 cells west of the target.
            Fire(Pawn(22, 30, Colony, "Nr_StalkerBow"), target);
            // Single throws unless the hit left exactly one hediff.
            Hediff mark = target.health.hediffSet.hediffs.Single();
            Console.WriteLine($"Hit: {target.HitPoints} hit points, {mark.def} at {mark.Severity}");
            // The pawn's health tick drops a hediff once its severity falls to 0 or below, and
            // that ends this loop.
            while (target.health.hediffSet.hediffs.Any())
            {
                Tick(1);
            }
            Console.WriteLine($"Burst at tick {Find.TickManager.TicksGame}:");
            Print(pawns);

            Console.WriteLine("\n== Beam at an enemy 20 cells away");
            Pawn gunner = Pawn(10, 45, Colony, "Nr_BeamRifle");
            target = Pawn(30, 45, Enemies);
            // Impact destroys the projectile and takes it off the list, so only things added since
            // the snapshot and still spawned, such as motes, are printed.
            before = map.spawnedThings.ToArray();
            Fire(gunner, target);
            Console.WriteLine($"Line motes at {string.Join(" ", map.spawnedThings.Except(before).Select(t => t.Position))}");
            Print(target);

            Console.WriteLine("\n== Punisher at an enemy 8 cells away, a wall at 12");
            // The shooter is at x 10, the target at x 18 and the wall at x 22, all on row 40, so
            // the wall is 4 cells beyond the target.
            target = Pawn(18, 40, Enemies);
            Thing wall = Spawn("Wall", 22, 40);
            Fire(Pawn(10, 40, Colony, "Nr_Punisher"), target);
            Print(target, wall);

            Console.WriteLine("\n== Infestation on day 100");
            // 100 × 60000 = 6,000,000 ticks, so GenDate.DaysPassed reads 100.
            Find.TickManager.TicksGame = 100 * GenDate.TicksPerDay;
            IncidentParms parms = new IncidentParms { target = map };
            IncidentWorker worker = DefDatabase<IncidentDef>.GetNamed("Nr_Infestation").Worker;
            Console.WriteLine($"Can fire: {worker.CanFireNow(parms)}");
            // The result is not printed; the next line lists any tunnels it spawned by position.
            worker.TryExecute(parms);
            Console.WriteLine($"Tunnels at {string.Join(" ", map.spawnedThings.Where(t => t.def == ThingDefOf.TunnelHiveSpawner).Select(t => t.Position))}");
        }

        private static void Print(params Thing[] things)
        {
            foreach (Thing thing in things)
            {
                Console.WriteLine($"{thing.def} at {thing.Position}: {thing.HitPoints} hit points");
            }
        }
    }
}
