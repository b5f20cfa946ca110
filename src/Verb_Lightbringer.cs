/*
 * A melee attack that can also strike up to two pawns beside the target with lightning. This
 * happens only when the caster's race def is Alien_Nyaron and a pawn stands in the target cell.
 * Each strike spawns the ThunderStrike thing and a mote, plays thunder and deals the same damage
 * as the main hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Verse;
using RimWorld;
using Verse.Sound;

namespace Nyaron
{


    class Verb_Lightbringer : Verb_MeleeAttack
    {
        protected override DamageWorker.DamageResult ApplyMeleeDamageToTarget(LocalTargetInfo target)
        {
            DamageWorker.DamageResult result = new DamageWorker.DamageResult();
            // Damage uses the verb's melee damage def at the tool's power with zero armor
            // penetration; the lightning and the main hit share it.
            DamageInfo dinfo = new DamageInfo(this.verbProps.meleeDamageDef, this.tool.power, 0f, -1f, this.CasterPawn, null, null, DamageInfo.SourceCategory.ThingOrUnknown, null);


            if (this.CasterPawn.def.defName == "Alien_Nyaron")
            {

                Pawn pawnInTargetCells = GridsUtility.GetFirstPawn(target.Cell, target.Thing.Map);
                if (pawnInTargetCells != null)
                {

                    List<Pawn> candidates = new List<Pawn>();
                    for (int i = 0; i < 8; i++) 
                    {
                        IntVec3 cellNear = target.Cell + GenAdj.AdjacentCells[i];
                        Pawn pawn = GetFirstPawnNotDeadOrDowned(cellNear, target.Thing.Map);
                        // Each of the eight adjacent cells gives at most one candidate, its first
                        // living, non-downed pawn, and only if that pawn's faction differs from
                        // the caster's. So faction-less pawns count when the caster has a faction.
                        if (pawn != null && pawn.Faction != this.caster.Faction)
                        {
                            candidates.Add(pawn);
                        }
                    }



                    for (int w = 0; w < 2; w++)
                    {
                        if (candidates.Count > 0)
                        {
                            int strikeIndex = Rand.Range(0, candidates.Count);
                            Pawn strikeAssistPawn = candidates[strikeIndex];

                            Thing thunderCloudCenter = ThingMaker.MakeThing(NyaronDefof.ThunderStrike);
                            GenSpawn.Spawn(thunderCloudCenter, strikeAssistPawn.Position, strikeAssistPawn.Map);

                            MoteMaker.MakeStaticMote(strikeAssistPawn.Position, strikeAssistPawn.Map, NyaronDefof.Mote_Lightbringer);

                            SoundDefOf.Thunder_OnMap.PlayOneShot(new TargetInfo(strikeAssistPawn.Position, strikeAssistPawn.Map));
                            strikeAssistPawn.TakeDamage(dinfo);
                            // Removing the struck pawn keeps the second strike off it: with three
                            // candidates, two different pawns are hit; with one, there is only a
                            // single strike.
                            candidates.RemoveAt(strikeIndex);
                        }
                    }
                }
            }

            // The main target is hit last, with the same damage info as the lightning; its own
            // result is returned, lightning damage not counted.
            result = target.Thing.TakeDamage(dinfo);
            return result;
        }
        /// <summary>
        /// When several pawns share the cell, the order of the cell's thing list decides which
        /// living, non-downed pawn is returned.
        /// </summary>
        public static Pawn GetFirstPawnNotDeadOrDowned(IntVec3 c, Map map)
        {
            List<Thing> thingList = c.GetThingList(map);
            for (int i = 0; i < thingList.Count; i++)
            {
                Pawn pawn = thingList[i] as Pawn;
                if (pawn != null && !pawn.Dead && !pawn.Downed)
                {
                    return pawn;
                }
            }
            return null;
        }
    }
}
