/*
 * Shows a lightning bolt on the parent's cell that fades out over duration ticks and then removes
 * the parent. The start tick is taken when the comp is built, and both it and duration are saved,
 * so the fade resumes from the same point after a load. PostDraw and CompTick both measure age as
 * TicksGame minus startTick.
 */
using Verse;
using RimWorld;
using UnityEngine;

namespace Nyaron
{
    public class CompProperties_ThunderStrike : CompProperties
    {
        public CompProperties_ThunderStrike()
        {
            compClass = typeof(CompThunderStrike);
        }

    }

    public class CompThunderStrike : ThingComp
    {
        private Mesh boltMesh;

        private Material lightningMat;

        private int startTick;

        private int duration = 30;

        public CompThunderStrike()
        {
            // The bolt shape is picked once here, so the same mesh is drawn on every frame of this
            // strike.
            boltMesh = LightningBoltMeshPool.RandomBoltMesh;
            lightningMat = MatLoader.LoadMat("Weather/LightningBolt");
            startTick = Find.TickManager.TicksGame;
        }

        protected float Ticksleft
        {
            get
            {
                return this.duration - TicksPassed;
            }
        }
        protected int TicksPassed
        {
            get
            {
                return Find.TickManager.TicksGame - startTick;
            }
        }

        public override void PostDraw()
        {
            base.PostDraw();
            if (Ticksleft > 0)
            {
                // Opacity falls linearly from 1 to 0: with duration 30 and 15 ticks passed it is
                // 15/30 = 0.5.
                float transparency = (float)(this.duration - TicksPassed) / this.duration;
                Graphics.DrawMesh(boltMesh, this.parent.Position.ToVector3ShiftedWithAltitude(AltitudeLayer.MoteOverhead), Quaternion.identity, FadedMaterialPool.FadedVersionOf(lightningMat, transparency), 0);
            }

        }

        public override void PostExposeData()
        {
            base.PostExposeData();
            Scribe_Values.Look<int>(ref this.duration, "duration", 0, false);
            Scribe_Values.Look<int>(ref this.startTick, "startTick", 0, false);
        }

        public override void CompTick()
        {
            base.CompTick();
            if (TicksPassed >= this.duration)
            {
                this.parent.Destroy(DestroyMode.Vanish);
            }
        }
    }
}
