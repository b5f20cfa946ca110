/*
 * Projectile properties type for the stalker bow projectile, with no fields of its own.
 */
using RimWorld;
using Verse;

namespace Nyaron
{
    public class NyaronStalkerBowProps : ProjectileProperties
    {
    }
}
