/*
 * Turns the use of an item into one random item placed beside the user. The def is drawn from the
 * normal list 95 times in 100 and from the unique list otherwise. It is made from the configured
 * stuff when the def needs one, and it gets a rolled quality if it has a quality comp. The result
 * is placed near the user's cell on the user's map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Verse;
using RimWorld;

namespace Nyaron
{
    public class CompProperties_UseEffectGenerateItem : CompProperties
    {
        /// <summary>
        /// Each list drawn from must hold at least one def, since an empty list leaves index 0 out
        /// of range.
        /// </summary>
        public List<ThingDef> itemContainedUnique;
        public List<ThingDef> itemContainedNormal;

        /// <summary>
        /// Used only for defs that are made from stuff; other defs are made with null stuff.
        /// </summary>
        public ThingDef itemContainedStuff = null;

        public CompProperties_UseEffectGenerateItem()
        {
            compClass = typeof(CompUseEffectGenerateItem);
        }
    }
    public class CompUseEffectGenerateItem : CompUseEffect_PlaySound
    {
        public override float OrderPriority => 0.0f;

        CompProperties_UseEffectGenerateItem Props
        {
            get
            {
                return (CompProperties_UseEffectGenerateItem)this.props;
            }
        }

        public override void DoEffect(Pawn usedBy)
        {
            Map map = usedBy.Map;
            IntVec3 place = usedBy.Position;
            Rot4 placerotation = new Rot4();
            List<ThingDef> itemContainedUnique = Props.itemContainedUnique;
            List<ThingDef> itemContainedNormal = Props.itemContainedNormal;
            ThingDef itemContainedStuff = Props.itemContainedStuff;
            ThingDef ResultThingDef = null;
            // Rand.Range with ints excludes the upper bound, so RandomValue is 0 to 99, and the
            // values 0 to 94, 95 of the 100, pick the normal list.
            int RandomValue = Rand.Range(0, 100);
            if (RandomValue < 95)
            {
                int count = itemContainedNormal.Count;
                int index = Rand.Range(0, count);
                ResultThingDef = itemContainedNormal[index];
            }
            else
            {
                int count = itemContainedUnique.Count;
                int index = Rand.Range(0, count);
                ResultThingDef = itemContainedUnique[index];
            }

            Thing RealResultThing = ThingMaker.MakeThing(ResultThingDef, ResultThingDef.MadeFromStuff ? itemContainedStuff : null);
            if(RealResultThing.TryGetComp<CompQuality>() != null)
            {
                int min = 1;
                int max = 100;
                // The thresholds are checked from high to low, so the first one raw meets decides:
                // raw 72 gives Good, raw 7 gives Poor and raw 3 gives Awful.
                int raw = Rand.Range(min, max);

                if (raw >= 100) RealResultThing.TryGetComp<CompQuality>().SetQuality(QualityCategory.Legendary, ArtGenerationContext.Outsider);
                else if (raw >= 95) RealResultThing.TryGetComp<CompQuality>().SetQuality(QualityCategory.Masterwork, ArtGenerationContext.Outsider);
                else if (raw >= 85) RealResultThing.TryGetComp<CompQuality>().SetQuality(QualityCategory.Excellent, ArtGenerationContext.Outsider);
                else if (raw >= 70) RealResultThing.TryGetComp<CompQuality>().SetQuality(QualityCategory.Good, ArtGenerationContext.Outsider);
                else if (raw >= 10) RealResultThing.TryGetComp<CompQuality>().SetQuality(QualityCategory.Normal, ArtGenerationContext.Outsider);
                else if (raw >= 5) RealResultThing.TryGetComp<CompQuality>().SetQuality(QualityCategory.Poor, ArtGenerationContext.Outsider);
                else RealResultThing.TryGetComp<CompQuality>().SetQuality(QualityCategory.Awful, ArtGenerationContext.Outsider);
            }
            GenPlace.TryPlaceThing(RealResultThing, place, map, ThingPlaceMode.Near, null, null, placerotation);
        }
    }
}
