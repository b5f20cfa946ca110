/*
 * Projectile def holding the hediff and chance used by Projectile_NyaronStalkerBow on impact.
 */
using RimWorld;
using Verse;

namespace Nyaron
{
    class ThingDef_NyaronStalkerBow : ThingDef
    {
        public float HediffChance = 0.6f;
        public HediffDef HediffToAdd = NyaronDefof.Nr_StalkBowEffect;
    }
}
