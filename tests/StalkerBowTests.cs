/*
 * Tests the stalker bow's arrow and the mark it leaves. A high roll marks the pawn that is hit,
 * once. As the mark runs out it cuts up to five nearby non-hostile pawns, each once, with a line
 * mote and a cut sound. A mark on a pawn that dies drops to zero and cuts no one.
 */
using System.Linq;
using RimWorld;
using Verse;
using Xunit;
using static Example.Host;

namespace Nyaron.Tests
{
    public class StalkerBowTests
    {
        // Seed 2 rolls above the def's HediffChance of 0.6, seed 1 below it.
        private static void Shoot(Pawn archer, Pawn target, int seed)
        {
            Rand.Seed = seed;
            Fire(archer, target);
        }

        /// <summary>
        /// Severity 0.51 matches what an arrow gives a fresh mark in the first test, so a mark made
        /// here behaves like an arrow's.
        /// </summary>
        private static Hediff Mark(Pawn pawn)
        {
            Hediff mark = HediffMaker.MakeHediff(NyaronDefof.Nr_StalkBowEffect, pawn);
            mark.Severity = 0.51f;
            pawn.health.AddHediff(mark);
            return mark;
        }

        [Fact]
        public void ArrowMarksThePawnItHitsOnAHighRollAndTheMarkCutsItsAllyOnceAsItFades()
        {
            NewGame();
            Pawn archer = Pawn(2, 10, Colony, "Nr_StalkerBow");
            Pawn target = Pawn(10, 10, Enemies);
            Pawn ally = Pawn(12, 10, Enemies);
            Shoot(archer, target, 1);
            // With no mark, the arrow alone takes the target from 100 to 88 hit points.
            Assert.Equal(88, target.HitPoints);
            Assert.Empty(target.health.hediffSet.hediffs);

            Shoot(archer, target, 2);
            Hediff mark = Assert.Single(target.health.hediffSet.hediffs);
            Assert.Equal((NyaronDefof.Nr_StalkBowEffect, 0.51f), (mark.def, mark.Severity));
            // A second high roll on a pawn that is already marked keeps the same hediff and adds
            // no new one.
            Shoot(archer, target, 2);
            Assert.Same(mark, Assert.Single(target.health.hediffSet.hediffs));
            // At 90 ticks the mark has not fired yet; by 120 it has cut the ally for 5 and is
            // gone.
            Tick(90);
            Assert.Equal(100, ally.HitPoints);
            Tick(30);
            Assert.Equal(95, ally.HitPoints);
            Assert.Empty(target.health.hediffSet.hediffs);
            Assert.Equal(1, Played("Execute_Cut"));
            Assert.Equal(1, Count("Nr_Mote_Line"));
            // Once the old mark is gone, a new high roll marks the pawn again.
            Shoot(archer, target, 2);
            Assert.Single(target.health.hediffSet.hediffs);
        }

        [Fact]
        public void MarkCutsAtMostFiveNonHostilePawnsInRangeAndNeverTheMarkedPawn()
        {
            NewGame();
            Pawn marked = Pawn(20, 20, Enemies);
            // Seven pawns stand in a row at z=21 with x from 17 to 23, all in range, yet only five
            // are cut.
            Pawn[] allies = Enumerable.Range(0, 7).Select(i => Pawn(17 + i, 21, Enemies)).ToArray();
            // The mark never cuts its bearer, the colonist, or the pawn 7 cells away at z=27.
            Pawn[] spared = { marked, Pawn(20, 19, Colony), Pawn(20, 27, Enemies) };
            // At 5 hit points this pawn dies from the 5-point cut, so it is one of the five but
            // not one of the four left at 95.
            allies[0].HitPoints = 5;
            Mark(marked);

            Tick(120);

            Assert.True(allies[0].Dead);
            Assert.Equal(4, allies.Count(p => p.HitPoints == 95));
            Assert.All(spared, p => Assert.Equal(100, p.HitPoints));
            Assert.Equal(5, Count("Nr_Mote_Line"));
        }

        [Fact]
        public void MarkOnAPawnThatDiesFallsToZeroAndCutsNobody()
        {
            NewGame();
            Pawn marked = Pawn(20, 20, Enemies);
            Pawn ally = Pawn(21, 20, Enemies);
            Hediff mark = Mark(marked);

            // The 100 cut damage kills the marked pawn before its mark would fire at 120 ticks.
            marked.TakeDamage(new DamageInfo(DamageDefOf.Cut, 100f));
            Tick(200);

            Assert.Equal(0f, mark.Severity);
            Assert.Equal(100, ally.HitPoints);
        }
    }
}
