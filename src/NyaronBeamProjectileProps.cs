/*
 * Adds a mote def to projectile properties for the beam's connecting lines.
 */
using RimWorld;
using Verse;

namespace Nyaron
{
    public class NyaronBeamProjectileProps : ProjectileProperties
    {
        public ThingDef moteConnecting;
    }
}
