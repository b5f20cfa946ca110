/*
 * Checks the mod's infestation incident worker, fetched by its def name. On days 100 and 400 it
 * fires, spawns 2 and 8 tunnel spawners, and shows one message that points at a spawner outside
 * the fogged strip. It refuses to fire under another storyteller or when 30 hives stand on the
 * map.
 */
using System.Linq;
using RimWorld;
using Verse;
using Xunit;
using static Example.Host;

namespace Nyaron.Tests
{
    public class InfestationTests
    {
        private static IncidentWorker Worker => DefDatabase<IncidentDef>.GetNamed("Nr_Infestation").Worker;

        [Theory]
        [InlineData(100, 2)]
        [InlineData(400, 8)]
        public void InfestationSpawnsTunnelsByDaysPassedAtAnUnfoggedCell(int day, int tunnels)
        {
            Map map = NewGame();
            // Fogs every cell with x below 40, so the test can check that the look target lands
            // outside that strip.
            foreach (IntVec3 c in map.AllCells.Where(c => c.x < 40))
            {
                map.fogGrid[c.x, c.z] = true;
            }
            Find.TickManager.TicksGame = day * GenDate.TicksPerDay;
            IncidentParms parms = new IncidentParms { target = map };

            Assert.True(Worker.CanFireNow(parms));
            Assert.True(Worker.TryExecute(parms));

            Assert.Equal(tunnels, Count("TunnelHiveSpawner"));
            (string text, Thing lookTarget) = Assert.Single(Messages.Shown);
            Assert.Equal("Insects are tunnelling in.", text);
            Assert.Equal("TunnelHiveSpawner", lookTarget.def.defName);
            Assert.False(lookTarget.Position.Fogged(map));
        }

        [Fact]
        public void InfestationCannotFireUnderAnotherStorytellerOrWithThirtyHives()
        {
            Map map = NewGame();
            Find.Storyteller.def = new StorytellerDef { defName = "AnotherStoryteller" };
            Assert.False(Worker.CanFireNow(new IncidentParms { target = map }));

            // A new game is started so that the second check tests the hive count apart from the
            // storyteller swap.
            map = NewGame();
            for (int i = 0; i < 30; i++)
            {
                Spawn("Hive", i, 0);
            }
            Assert.False(Worker.CanFireNow(new IncidentParms { target = map }));
        }
    }
}
