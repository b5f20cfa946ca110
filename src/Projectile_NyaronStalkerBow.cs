/*
 * A bullet that, after its normal impact, may give a hit pawn the def's hediff. This happens only
 * when the projectile def is a ThingDef_NyaronStalkerBow and the pawn does not already have that
 * hediff.
 */
using RimWorld;
using Verse;

namespace Nyaron
{
    class Projectile_NyaronStalkerBow : Bullet
    {
        public new ThingDef_NyaronStalkerBow Def => this.def as ThingDef_NyaronStalkerBow;
        public new NyaronStalkerBowProps Props => (NyaronStalkerBowProps)this.def.projectile;
        public override void ExposeData()
        {
            base.ExposeData();
        }
        protected override void Impact(Thing hitThing, bool blockedByShield = false)
        {

            base.Impact(hitThing, blockedByShield);
            if (this.Def != null && hitThing != null && hitThing is Pawn pawn)
            {
                if (Rand.Value > Def.HediffChance)
                {
                    var findHediff = pawn?.health?.hediffSet?.GetFirstHediffOfDef(Def.HediffToAdd, false);
                    if (findHediff == null)
                    {
                        var getHediff = HediffMaker.MakeHediff(Def.HediffToAdd, pawn, null);
                        // 0.51 sits just above the 0.5 mark that HediffComp_StalkBowShot waits
                        // for, so a hediff carrying that comp fires once its severity falls below
                        // 0.5.
                        getHediff.Severity = 0.51f;
                        pawn.health.AddHediff(getHediff, null, null);
                    }
                }
            }
        }
    }
}
