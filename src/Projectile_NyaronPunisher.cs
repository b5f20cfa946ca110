/*
 * A projectile that never flies: on its first tick it sets off a line of explosions stepping out
 * from its launch cell toward the target, then vanishes. Impact and Explode are empty, and Tick
 * does not call the base, so the usual flight, arrival and single explosion do not happen.
 * GenExplodeBeam walks the cells. GenExplodeElements turns each step into a signed map offset,
 * explodes that cell and reports whether the walk may go on.
 */
using RimWorld;
using Verse;
using UnityEngine;
using System;

namespace Nyaron
{
    class Projectile_NyaronPunisher : Projectile_Explosive
    {
        public new ThingDef_NyaronPunisher Def => this.def as ThingDef_NyaronPunisher;

        public new NyaronPunisherProjectileProps Props => (NyaronPunisherProjectileProps)this.def.projectile;

        public override void ExposeData()
        {
            base.ExposeData();
        }
        /// <summary>
        /// Makes the beam run on the first tick only.
        /// </summary>
        private bool beamPending = true;
        protected override void Impact(Thing hitThing, bool blockedByShield = false)
        {
        }
        protected override void Explode()
        {
        }
        /// <summary>
        /// Walks the major axis starting 3 cells out. The minor axis advances through an integer
        /// error term, as in Bresenham's line, primed for that start and rounded to the nearest
        /// cell. The line stops after the first cell that cannot be seen over.
        /// </summary>
        private void GenExplodeBeam()
        {
            IntVec3 launchPosition = origin.ToIntVec3();
            IntVec3 destinationPosition = usedTarget.Cell;
            int distanceOfX = Math.Abs(launchPosition.x - destinationPosition.x);
            int distanceOfZ = Math.Abs(launchPosition.z - destinationPosition.z);
            double launchAngle;
            // Atan2 gets absolute deltas, so the angle always lies between 0 and pi/2. When either
            // delta is zero, the pi/4 fallback is used, and the length is then overridden below.
            if (distanceOfZ != 0 && distanceOfX != 0)
            {
                launchAngle = Math.Atan2(distanceOfZ, distanceOfX);
            }
            else
            {
                launchAngle = Math.PI / 4;
            }

            if (distanceOfX >= distanceOfZ)
            {
                // The walk length on the major axis is the projection of a 45-cell beam: for
                // dx=10, dz=5 the angle is about 0.46 rad and its cosine about 0.89, so length is
                // 40 and x runs from 3 to 39.
                double lengthX = 45 * Math.Cos(launchAngle);
                int length = (int)lengthX;
                // For a target on the launch cell, both deltas are zero. This branch is then taken
                // with length 45, z stays 0, and the sign rules in GenExplodeElements send the
                // beam toward decreasing x.
                if (distanceOfZ == 0) length = 45;
                int initialNum = 3;
                int z = 0, zCheck = (initialNum - 1) * distanceOfZ + distanceOfX / 2;
                bool explodeFlag = true;
                for (int x = initialNum; x < length; x++)
                {
                    if (explodeFlag)
                    {
                        zCheck += distanceOfZ;
                        // For dx=10, dz=5: zCheck starts at 15, so z is x/2, rounded down, at each step.
                        while (zCheck > distanceOfX)
                        {
                            z++;
                            zCheck -= distanceOfX;
                        }
                        explodeFlag = GenExplodeElements(x, z, explodeFlag);
                    }
                }
            }
            // Mirrors the branch above with z as the major axis; the walk values are still passed
            // in map order, x then z, so no swap is needed.
            if (distanceOfX < distanceOfZ)
            {
                double lengthZ = 45 * Math.Sin(launchAngle);
                int length = (int)lengthZ;
                // With dx zero, x never moves because xCheck never grows, and the length becomes
                // 45 rather than the 31 the fallback angle would give.
                if (distanceOfX == 0) length = 45;
                int initialNum = 3;
                int x = 0, xCheck = (initialNum - 1) * distanceOfX + distanceOfZ / 2;
                bool explodeFlag = true;
                for (int z = initialNum; z < length; z++)
                {
                    if (explodeFlag)
                    {
                        xCheck += distanceOfX;
                        while (xCheck > distanceOfZ)
                        {
                            x++;
                            xCheck -= distanceOfZ;
                        }
                        explodeFlag = GenExplodeElements(x, z, explodeFlag);
                    }
                }
            }
            this.Destroy(DestroyMode.Vanish);
        }

        private bool GenExplodeElements(int x, int z, bool explodeFlag)
        {
            if (!explodeFlag) { return false; }
            Map map = base.Map;
            IntVec3 launchPosition = origin.ToIntVec3();
            IntVec3 destinationPosition = usedTarget.Cell;

            float explosionRadius = base.def.projectile.explosionRadius;
            DamageDef damageDef = base.def.projectile.damageDef;
            Thing instigator = this.launcher;
            int damageAmount = base.DamageAmount;
            float armorPenetration = base.ArmorPenetration;
            SoundDef soundExplode = base.def.projectile.soundExplode;
            ThingDef equipmentDef = this.equipmentDef;
            ThingDef def = this.def;
            ThingDef postExplosionSpawnThingDef = base.def.projectile.postExplosionSpawnThingDef;
            float postExplosionSpawnChance = base.def.projectile.postExplosionSpawnChance;
            int postExplosionSpawnThingCount = base.def.projectile.postExplosionSpawnThingCount;
            ThingDef preExplosionSpawnThingDef = base.def.projectile.preExplosionSpawnThingDef;
            float preExplosionSpawnChance = base.def.projectile.preExplosionSpawnChance;
            int preExplosionSpawnThingCount = base.def.projectile.preExplosionSpawnThingCount;

            IntVec3 targetCell;
            int newX = 0, newZ = 0;
            // Each offset takes the sign of the target's direction on its axis; a tie, where
            // launch and target share a coordinate, counts as the negative side.
            if (launchPosition.x >= destinationPosition.x)
            {
                if (launchPosition.z >= destinationPosition.z)
                {
                    newX = -x;
                    newZ = -z;
                }
                if (launchPosition.z < destinationPosition.z)
                {
                    newX = -x;
                    newZ = z;
                }
            }
            if (launchPosition.x < destinationPosition.x)
            {
                if (launchPosition.z >= destinationPosition.z)
                {
                    newX = x;
                    newZ = -z;
                }
                if (launchPosition.z < destinationPosition.z)
                {
                    newX = x;
                    newZ = z;
                }
            }
            targetCell.x = launchPosition.x + newX;
            targetCell.z = launchPosition.z + newZ;
            targetCell.y = 0;
            // The sight check is taken before the explosion, so a cell that blocks sight still
            // gets its explosion and only the cells after it are skipped.
            explodeFlag = targetCell.CanBeSeenOver(map);
            // A cell off the map gets no explosion; whether the walk goes on then rests on the
            // sight check alone.
            if (targetCell.InBounds(map))
            {
                GenExplosion.DoExplosion(targetCell, map, explosionRadius, damageDef, instigator, damageAmount, armorPenetration, soundExplode, equipmentDef, def, null, postExplosionSpawnThingDef, postExplosionSpawnChance, postExplosionSpawnThingCount, null, base.def.projectile.applyDamageToExplosionCellsNeighbors, preExplosionSpawnThingDef, preExplosionSpawnChance, preExplosionSpawnThingCount, base.def.projectile.explosionChanceToStartFire, base.def.projectile.explosionDamageFalloff, origin.AngleToFlat(destination));
            }
            return explodeFlag;
        }
        public override void Tick()
        {
            if (beamPending)
            {
                GenExplodeBeam();
                beamPending = false;
            }
        }
    }
}
