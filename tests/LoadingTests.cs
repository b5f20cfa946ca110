/*
 * Checks what a loaded game sets up. Every NyaronDefof field holds the def that bears its own
 * name, and the three projectile defs use the mod's def, thing and projectile-properties classes.
 * The arrow def's HediffToAdd holds the stalk-bow hediff, and the infestation incident uses the
 * mod's worker.
 */
using System.Reflection;
using RimWorld;
using Verse;
using Xunit;
using static Example.Host;

// The tests share the game's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nyaron.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void LoadingFillsNyaronDefofAndRegistersTheModsClassesThroughItsDefs()
        {
            NewGame();
            foreach (FieldInfo field in typeof(NyaronDefof).GetFields())
            {
                Assert.Equal(field.Name, ((Def)field.GetValue(null)).defName);
            }
            // Each entry is a def-name suffix, a class stem and a properties stem; the beam entry,
            // for example, expects ThingDef_NyaronBeam, Projectile_NyaronBeam and
            // NyaronBeamProjectileProps.
            foreach (string name in new[] { "Arrow_StalkerBow StalkerBow StalkerBowProps", "Bullet_Beam Beam BeamProjectileProps", "Shell_Punisher Punisher PunisherProjectileProps" })
            {
                string[] names = name.Split(' ');
                ThingDef def = DefDatabase<ThingDef>.GetNamed("Nr_" + names[0]);
                Assert.Equal($"ThingDef_Nyaron{names[1]} Projectile_Nyaron{names[1]} Nyaron{names[2]}", $"{def.GetType().Name} {def.thingClass.Name} {def.projectile.GetType().Name}");
            }
            ThingDef arrow = DefDatabase<ThingDef>.GetNamed("Nr_Arrow_StalkerBow");
            Assert.Same(NyaronDefof.Nr_StalkBowEffect, arrow.GetType().GetField("HediffToAdd").GetValue(arrow));
            Assert.Equal("IncidentWorker_Infestation_CS", DefDatabase<IncidentDef>.GetNamed("Nr_Infestation").Worker.GetType().Name);
        }
    }
}
