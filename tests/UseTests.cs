/*
 * Tests the upgrade kit and the item box, both used through CompUsable. An Excellent stalker bow
 * goes up to Masterwork and the kit is used up. A Legendary weapon, the Lightbringer or no weapon
 * leaves the kit spawned. The item box drops one of four weapons on an adjacent free cell.
 */
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using Verse;
using Xunit;
using static Example.Host;

namespace Nyaron.Tests
{
    public class UseTests
    {
        private static Thing UseKit(Pawn user, QualityCategory quality)
        {
            // The ?. operators skip this step when the user holds no weapon or the weapon has no
            // quality comp.
            user.equipment.Primary?.TryGetComp<CompQuality>()?.SetQuality(quality, ArtGenerationContext.Outsider);
            // Spawned at (11,10), one cell from the user at (10,10).
            Thing kit = Spawn("Nr_UpgradeKit", 11, 10);
            kit.TryGetComp<CompUsable>().UsedBy(user);
            return kit;
        }

        [Fact]
        public void UpgradeKitRaisesAnExcellentRangedWeaponToMasterworkAndIsUsedUp()
        {
            NewGame();
            Pawn user = Pawn(10, 10, Colony, "Nr_StalkerBow");

            Assert.True(UseKit(user, QualityCategory.Excellent).Destroyed);
            Assert.Equal(QualityCategory.Masterwork, user.equipment.Primary.TryGetComp<CompQuality>().Quality);
            Assert.Equal(1, Played("Nr_upgrade_ping"));
            Assert.Contains(user.Position.GetThingList(GameMap), t => t.def == NyaronDefof.Mote_NrUpgrade);
        }

        [Theory]
        [InlineData("Nr_StalkerBow", QualityCategory.Legendary, 1)]
        [InlineData("Nr_Lightbringer", QualityCategory.Normal, 1)]
        [InlineData(null, QualityCategory.Normal, 0)]
        public void UpgradeKitRefusesALegendaryWeaponAnotherCategoryOrNoWeaponAndStays(string weapon, QualityCategory quality, int notices)
        {
            NewGame();
            Pawn user = Pawn(10, 10, Colony, weapon);

            Assert.True(UseKit(user, quality).Spawned);
            // The ?? falls back to the quality that was set when there is no weapon, so this check
            // then passes; otherwise the weapon's quality must be unchanged.
            Assert.Equal(quality, user.equipment.Primary?.TryGetComp<CompQuality>()?.Quality ?? quality);
            // With 0 notices, Repeat expects no message at all when the user holds no weapon.
            Assert.Equal(Enumerable.Repeat("The upgrade kit could not upgrade this weapon.", notices), Messages.Shown.Select(m => m.text));
        }

        [Fact]
        public void ItemBoxPlacesOneItemFromItsListsOnTheNearestCellWithoutAnItem()
        {
            Map map = NewGame();
            Pawn user = Pawn(10, 10, Colony);
            Thing box = Spawn("Nr_ItemBox", 10, 10);
            Thing[] before = map.spawnedThings.ToArray();

            box.TryGetComp<CompUsable>().UsedBy(user);

            Thing item = Assert.Single(map.spawnedThings.Except(before));
            Assert.Contains(item.def.defName, new[] { "Nr_StalkerBow", "Nr_BeamRifle", "Nr_Punisher", "Nr_Lightbringer" });
            // The box occupies the user's cell, so the item goes one step away, the nearest cell
            // with no item.
            Assert.Equal(1f, item.Position.DistanceTo(user.Position));

            ThingDef wood = new ThingDef();
            List<ThingDef> clubs = new List<ThingDef> { new ThingDef { MadeFromStuff = true } };
            // Both lists now hold a single club made from stuff, so the next item drawn must be
            // made of the given wood.
            box.TryGetComp<CompUseEffectGenerateItem>().props = new CompProperties_UseEffectGenerateItem { itemContainedNormal = clubs, itemContainedUnique = clubs, itemContainedStuff = wood };
            box.TryGetComp<CompUsable>().UsedBy(user);
            // The newest spawned thing is the club made from the box's second use.
            Assert.Same(wood, map.spawnedThings.Last().Stuff);
        }
    }
}
