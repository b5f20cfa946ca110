/*
 * Def type that Projectile_NyaronBeam checks for before drawing its beam lines.
 */
using RimWorld;
using Verse;

namespace Nyaron
{
    public class ThingDef_NyaronBeam : ThingDef
    {
        public ThingDef_NyaronBeam()
        {

        }
    }

}
