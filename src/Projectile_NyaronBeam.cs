/*
 * A bullet that, on impact, draws a beam from its launch point to where it hit as four
 * connecting-line motes. It then applies normal bullet impact and makes sure the projectile is
 * gone. The lines are drawn only when the def is a ThingDef_NyaronBeam and the intended target is
 * a thing on a map.
 */
using RimWorld;
using Verse;
using UnityEngine;

namespace Nyaron
{
    public class Projectile_NyaronBeam : Bullet
    {

        public new ThingDef_NyaronBeam Def => this.def as ThingDef_NyaronBeam;

        public NyaronBeamProjectileProps Props => (NyaronBeamProjectileProps)this.def.projectile;

        public override void ExposeData()
        {
            base.ExposeData();
        }
        protected override void Impact(Thing hitThing, bool blockedByShield = false)
        {
            if (this.Def != null && intendedTarget.Thing?.Map != null)
            {
                Map srcMap = intendedTarget.Thing.Map;
                Vector3 srcPos = this.origin;
                Vector3 dstPos = this.ExactPosition;
                if (hitThing != null)
                {
                    dstPos = hitThing.PositionHeld.ToVector3();
                }
                // The path is split into quarters: from (0,0,0) to (8,0,4), each mote spans
                // (2,0,1).
                Vector3 vectorInFour = (dstPos - srcPos) / 4f;
                for (int i = 0; i < 4; i++)
                {
                    dstPos = srcPos + vectorInFour;
                    MoteMaker.MakeConnectingLine(srcPos, dstPos, this.Props.moteConnecting, srcMap, 1);
                    srcPos = srcPos + vectorInFour;
                }
            }
            base.Impact(hitThing, blockedByShield);
            if (!base.Destroyed)
            {
                this.Destroy(DestroyMode.Vanish);
            }
        }
    }
}
