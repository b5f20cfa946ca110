/*
 * Tests the thunder strike thing and the Lightbringer weapon. A strike's drawn alpha falls from 1
 * over thirty ticks, and a loaded copy resumes from its saved start tick. A Lightbringer melee hit
 * by the default race calls strikes down on two other standing non-colony pawns around the target,
 * while one wielded by a Human hits only the target.
 */
using System.Linq;
using UnityEngine;
using Verse;
using Xunit;
using static Example.Host;

namespace Nyaron.Tests
{
    public class LightningTests
    {
        [Fact]
        public void BoltFadesOverThirtyTicksAndALoadedOneKeepsItsSavedStartTick()
        {
            NewGame();
            Thing saved = Spawn("ThunderStrike", 5, 5);
            saved.Draw();
            Assert.Equal(1f, Graphics.Drawn.Single().color.a);
            Tick(10);
            Scribe.mode = LoadSaveMode.Saving;
            saved.ExposeData();
            Tick(5);
            Thing loaded = Spawn("ThunderStrike", 6, 6);
            Scribe.mode = LoadSaveMode.LoadingVars;
            loaded.ExposeData();
            Scribe.mode = LoadSaveMode.Inactive;
            Graphics.Drawn.Clear();
            loaded.Draw();
            // Saved 10 ticks after its spawn and loaded 5 ticks later, the strike is 15 ticks into
            // its thirty, halfway, so it draws at alpha 0.5.
            Assert.Equal(0.5f, Graphics.Drawn.Single().color.a);
            // Both strikes count from the same saved start tick: at 29 ticks they are still
            // spawned, and at 30 both are destroyed.
            Tick(14);
            Assert.True(saved.Spawned && loaded.Spawned);
            Tick(1);
            Assert.True(saved.Destroyed && loaded.Destroyed);
        }

        [Fact]
        public void LightbringerStrikesTwoStandingPawnsOfAnotherFactionAroundTheTarget()
        {
            NewGame();
            Pawn caster = Pawn(10, 9, Colony, "Nr_Lightbringer");
            Pawn target = Pawn(10, 10, Enemies);
            // Exactly two of these three neighbours of the target are struck; the pawn with no
            // faction is also eligible.
            Pawn[] others = { Pawn(11, 11, Enemies), Pawn(9, 11, Enemies), Pawn(11, 10, null) };
            // Never struck: the caster, a colonist, a downed enemy and a dead one, all within one
            // cell of the target.
            Pawn[] spared = { caster, Pawn(9, 10, Colony), Pawn(10, 11, Enemies), Pawn(9, 9, Enemies) };
            spared[2].Downed = true;
            spared[3].Dead = true;

            caster.meleeVerbs.TryMeleeAttack(target);

            Assert.Equal(80, target.HitPoints);
            Pawn[] struck = others.Where(p => p.HitPoints == 80).ToArray();
            Assert.Equal(2, struck.Length);
            Assert.All(spared.Concat(others.Except(struck)), p => Assert.Equal(100, p.HitPoints));
            // On each struck cell the pawn comes first, then the strike, then the mote, in that
            // order.
            Assert.All(struck, p => Assert.Equal(new[] { "ThunderStrike", "Mote_Lightbringer" }, p.Position.GetThingList(GameMap).Skip(1).Select(t => t.def.defName)));
            Assert.Equal(2, Played("Thunder_OnMap"));
        }

        [Fact]
        public void LightbringerOfAnotherRaceHitsTheTargetOnly()
        {
            NewGame();
            Pawn target = Pawn(10, 10, Enemies);
            Pawn beside = Pawn(11, 11, Enemies);

            Pawn(10, 9, Colony, "Nr_Lightbringer", "Human").meleeVerbs.TryMeleeAttack(target);

            Assert.Equal(new[] { 80, 100 }, new[] { target.HitPoints, beside.HitPoints });
            Assert.Equal(0, Count("ThunderStrike"));
        }
    }
}
