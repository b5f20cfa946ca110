/*
 * Uses up an item to raise the quality of the user's equipped weapon by one step. The weapon
 * qualifies only when one of its thing categories has defName Nyaron_WeaponsRanged and it has a
 * quality comp. In that case the quality rises, a sound and a mote play, and the item is
 * destroyed. If the weapon does not qualify or is already Legendary, a notice is shown and the
 * item is kept. With no weapon equipped, nothing happens.
 */
using UnityEngine;
using Verse;
using Verse.Sound;
using RimWorld;

namespace Nyaron
{
    public class CompProperties_UseEffectUpgradeItem : CompProperties
    {
        public CompProperties_UseEffectUpgradeItem()
        {
            compClass = typeof(CompUseEffectUpgradeItem);
        }
    }


    class CompUseEffectUpgradeItem : CompUseEffect_PlaySound
    {
        public override float OrderPriority => 0.0f;

        CompProperties_UseEffectUpgradeItem Props
        {
            get
            {
                return (CompProperties_UseEffectUpgradeItem)this.props;
            }
        }

        public override void DoEffect(Pawn usedBy)
        {

            if (usedBy.equipment.Primary != null)
            {
                Thing use_thing = usedBy.equipment.Primary;
                bool can_quality_up = false;
                // Every category is logged, and the flag stays true once any category matches,
                // whatever order the categories come in.
                foreach (var item in use_thing.def.thingCategories)
                {
                    Log.Message(item.defName);
                    if (item.defName == "Nyaron_WeaponsRanged")
                    {
                        can_quality_up = true;
                        Log.Message("tag true set. in CompUseDffectUpgradeItem.DoEffect");
                    }
                }
                if (can_quality_up==true && usedBy.equipment.Primary.TryGetComp<CompQuality>() != null)
                {
                    int my_q = (int)usedBy.equipment.Primary.TryGetComp<CompQuality>().Quality;
                    // Quality is compared as its enum integer, so Excellent (4) becomes Masterwork (5).
                    if (my_q < (int)QualityCategory.Legendary)
                    {
                        my_q = my_q+1;
                        QualityCategory result = (QualityCategory) my_q;


                        usedBy.equipment.Primary.TryGetComp<CompQuality>().SetQuality(result, ArtGenerationContext.Outsider);

                        // The sound plays at the consumed item's cell, while the mote below
                        // appears on the user's cell.
                        NyaronDefof.Nr_upgrade_ping.PlayOneShot(new TargetInfo(this.parent.Position, this.parent.Map));
                        MoteMaker.MakeStaticMote(usedBy.Position, usedBy.Map, NyaronDefof.Mote_NrUpgrade, 1f);

                        // The item is spent only on success; both failure branches below leave it
                        // in place.
                        this.parent.Destroy(DestroyMode.Vanish);


                    }
                    else
                    {
                        Messages.Message("UpgradeFailNotice".Translate(), parent, MessageTypeDefOf.NeutralEvent);
                    }
                }
                else
                {
                    Messages.Message("UpgradeFailNotice".Translate(), parent, MessageTypeDefOf.NeutralEvent);
                }
            }
        }
    }
}
