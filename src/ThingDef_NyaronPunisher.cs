/*
 * Def type that Projectile_NyaronPunisher exposes through its Def property.
 */
using RimWorld;
using Verse;

namespace Nyaron
{
    class ThingDef_NyaronPunisher : ThingDef
    {
        public ThingDef_NyaronPunisher()
        {
        }
    }
}
