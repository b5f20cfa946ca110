/*
 * Projectile properties type for the punisher projectile, with no fields of its own.
 */
using RimWorld;
using Verse;

namespace Nyaron
{
    public class NyaronPunisherProjectileProps : ProjectileProperties
    {
    }
}
