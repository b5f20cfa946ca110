/*
 * Holds defs that RimWorld binds to these fields by matching each field name to a defName.
 */
using RimWorld;
using Verse;
using Verse.Sound;

namespace Nyaron
{
    [DefOf]
    public static class NyaronDefof
    {
        public static ThingDef Mote_Lightbringer;
        public static ThingDef ThunderStrike;
        public static SoundDef Explosion_EMP;
        public static SoundDef Nr_upgrade_ping;
        public static HediffDef Nr_StalkBowEffect;
        public static ThingDef Mote_NrUpgrade;
    }
}
