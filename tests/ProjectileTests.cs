/*
 * Fires the beam rifle and the Punisher and checks where their line motes and EMP explosions land.
 * Explosions reads the EMP explosion sounds that were played and returns their cells in the order
 * they played.
 */
using System.Linq;
using Verse;
using Verse.Sound;
using Xunit;
using static Example.Host;

namespace Nyaron.Tests
{
    public class ProjectileTests
    {
        private static IntVec3[] Explosions() => SoundStarter.Played.Where(p => p.def == NyaronDefof.Explosion_EMP).Select(p => p.cell).ToArray();

        [Fact]
        public void BeamDrawsFourLinesEndToEndToAPawnItDamagesAndNoneAtABareCell()
        {
            NewGame();
            Pawn shooter = Pawn(10, 10, Colony, "Nr_BeamRifle");
            Pawn target = Pawn(30, 10, Enemies);

            Assert.True(Fire(shooter, target).Destroyed);
            Assert.Equal(85, target.HitPoints);
            // Between x=10 and x=30 the four line motes start at x=12 and step by 5 cells.
            Assert.Equal(new[] { 12, 17, 22, 27 }, GameMap.spawnedThings.Where(t => t.def.defName == "Nr_Mote_Line").Select(t => t.Position.x));

            Assert.True(Fire(shooter, new IntVec3(30, 0, 20)).Destroyed);
            // Still four lines, because the shot at the empty cell adds none.
            Assert.Equal(4, Count("Nr_Mote_Line"));
        }

        [Fact]
        public void PunisherLaysALineOfExplosionsOnItsFirstTickThatAWallEnds()
        {
            NewGame();
            Pawn shooter = Pawn(15, 5, Colony, "Nr_Punisher");
            Pawn target = Pawn(25, 10, Enemies);

            Assert.True(Fire(shooter, target).Destroyed);

            // dx=10, dz=5: z is x/2 for x in 3..39; cells past x=49 are off the map.
            Assert.Equal(Enumerable.Range(3, 37).Select(x => new IntVec3(15 + x, 0, 5 + x / 2)).Where(c => c.x < 50), Explosions());
            // Game time advanced by only one tick, so the whole line of explosions came on the
            // projectile's first tick.
            Assert.Equal(1, Find.TickManager.TicksGame);
            // The target loses 40, while the shooter, standing before the line's first cell, is
            // unhurt.
            Assert.Equal(new[] { 60, 100 }, new[] { target.HitPoints, shooter.HitPoints });

            SoundStarter.Played.Clear();
            Thing wall = Spawn("Wall", 24, 30);
            Fire(Pawn(15, 30, Colony, "Nr_Punisher"), new IntVec3(40, 0, 30));
            // With the shooter at x=15 the line starts 3 cells on, at x=18, and ends at x=24, the
            // wall's cell, which the blast damages.
            Assert.Equal(Enumerable.Range(18, 7).Select(x => new IntVec3(x, 0, 30)), Explosions());
            Assert.Equal(60, wall.HitPoints);
        }
    }
}
