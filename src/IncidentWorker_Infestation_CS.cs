/*
 * Raises an infestation whose tunnel count grows with days passed and threat scale. It can fire
 * only while the map has fewer than 30 spawned hives and the storyteller def's name matches the
 * string checked below. A spawn cell is sought among siege positions around a distant raid drop
 * center. Tunnels are then spawned there, and a notice points at them.
 */
using RimWorld;
using System;
using System.Linq;
using UnityEngine;
using Verse;
using Verse.Sound;

namespace Nyaron
{
    class IncidentWorker_Infestation_CS : IncidentWorker
    {
        //タネ巣数を変更する点数(初期設定40)
        public const float HivePointsHalf = 40f;


        protected override bool CanFireNowSub(IncidentParms parms)
        {
            Map map = (Map)parms.target;
            //最大数で測ってから、現在いる数を測る
            if (!base.CanFireNowSub(parms) || HiveUtility.TotalSpawnedHivesCount(map) >= 30)
            {
                return false;
            }

            if (!base.CanFireNowSub(parms) || Find.Storyteller.def.ToString() != "CalicatCozy")
            {
                return false;
            }
            return true;
        }

        private static IntVec3 FindDropPodLocation(Map map, Predicate<IntVec3> validator)
        {
            // Up to 200 tries are made; the first cell that passes the validator is returned, or
            // IntVec3.Invalid if none does.
            for (int i = 0; i < 200; i++)
            {
                IntVec3 intVec = RCellFinder.FindSiegePositionFrom(DropCellFinder.FindRaidDropCenterDistant(map, true), map, true, true);
                if (validator(intVec))
                {
                    return intVec;
                }
            }
            return IntVec3.Invalid;
        }
        protected override bool TryExecuteWorker(IncidentParms parms)
        {
            Map map = (Map)parms.target;

            float threatScale = Find.Storyteller.difficulty.threatScale;

            float? points = null;
            ThingDef hiveDef = ThingDefOf.Hive;
            {
                // A cell passes when it is not fogged and a hive-sized rectangle placed there at
                // north rotation lies inside the map.
                Predicate<IntVec3> validator = delegate (IntVec3 loc)
                {
                    IntVec3 vec = hiveDef.size.RotatedBy(Rot4.North);
                    CellRect cellRect = GenAdj.OccupiedRect(loc, Rot4.North, vec);
                    bool result;
                    if (loc.Fogged(map) || !cellRect.InBounds(map))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                    return result;
                };
                IntVec3 enterCell = FindDropPodLocation(map, validator);
                // The count is threatScale times days passed divided by HivePointsHalf, truncated
                // and capped at 8: threat scale 1 gives 2 at day 100, 0 at day 30 and 8 at day
                // 400.
                Thing lookTarget = InfestationUtility.SpawnTunnels(Mathf.Min((int)(threatScale * GenDate.DaysPassed / HivePointsHalf), 8), map, true, true, null, enterCell, points);
                Messages.Message("Hive_Notice".Translate(), lookTarget, MessageTypeDefOf.NeutralEvent, true);
                return true;
            }
        }
    }
}
