/*
 * Gives a hediff a one-shot area attack. Once its severity is below 0.5, the next tick cuts nearby
 * pawns and then sets severity to 0. A pawn is hit when it is not hostile to the hediff's pawn (or
 * either side has no faction), is within range, passes the targeting parameters and is not the
 * pawn itself.
 */
using RimWorld;
using System.Collections.Generic;
using UnityEngine;
using Verse;
using Verse.Sound;

namespace Nyaron
{
    public class HediffCompProperties_StalkBowShot : HediffCompProperties
    {
        public float range;
        public ThingDef moteConnecting;
        public TargetingParameters targetingParameters;

        public HediffCompProperties_StalkBowShot()
        {
            compClass = typeof(HediffComp_StalkBowShot);
          }
    }
    public class HediffComp_StalkBowShot : HediffComp
    {

        public new HediffCompProperties_StalkBowShot Props
        {
            get
            {
                return (HediffCompProperties_StalkBowShot)this.props;
            }
        }

        public override void Notify_PawnDied()
        {
            this.parent.Severity = 0f;
        }
        public override void CompPostTick(ref float severityAdjustment)
        {

            if (this.parent.Severity < 0.5)
            {
                // The spawned pawn list is copied first because TakeDamage can kill or despawn
                // pawns during the loop, which would change the list being walked.
                List<Pawn> allPawnsSpawned = new List<Pawn>(this.parent.pawn.Map.mapPawns.AllPawnsSpawned);
                int cutsLeft = 5;
                bool soundPlayed = false;
                foreach (Pawn pawn in allPawnsSpawned)
                {
                    if (!pawn.Dead && pawn.health != null && (pawn.Faction == null || this.parent.pawn.Faction == null || !pawn.Faction.HostileTo(this.parent.pawn.Faction)) && pawn != this.parent.pawn && pawn.Position.DistanceTo(this.parent.pawn.Position) <= this.Props.range && this.Props.targetingParameters.CanTarget(pawn))
                    {
                        // The cap counts only pawns that passed the filter: with seven such pawns,
                        // the first five in list order are hit and the loop then stops.
                        if (cutsLeft <= 0)
                        {
                            break;
                        }
                        MoteMaker.MakeConnectingLine(this.parent.pawn.Position.ToVector3() + new Vector3(0.5f, 0f, 0.5f), pawn.Position.ToVector3() + new Vector3(0.5f, 0f, 0.5f), this.Props.moteConnecting, this.parent.pawn.Map, 1f);
                        if (!soundPlayed)
                        {
                            SoundDefOf.Execute_Cut.PlayOneShot(new TargetInfo(this.parent.pawn.Position, this.parent.pawn.Map));
                            soundPlayed = true;
                        }
                        // Each hit is 5 Cut damage with armor penetration 0.1; the sound plays
                        // only for the first hit.
                        pawn.TakeDamage(new DamageInfo(DamageDefOf.Cut, 5f, 0.1f, -1f, null, null, null, DamageInfo.SourceCategory.ThingOrUnknown, null));
                        cutsLeft--;
                    }
                }
                this.parent.Severity = 0f;
            }
        }
    }
}
