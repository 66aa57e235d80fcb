
/*
 * Byte-backed names for every kind of particle effect, covering blasts, explosions, trails,
 * flames, sparks, dust, ship portals and thrusters, stars, smoke and blood.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    public enum ParticleSystemType : byte
    {
        EnergyBlast,
        EnergyThrow,
        Explosion,
        BuildingFragments,
        JetpackTrail,
        MoltovFlame,
        Spark,
        Dust,
        ShipPortal,
        ShipThruster,
        AlienEnergy,
        Stars,
        ShipTeleport,
        Trail,
        MoltovTrail,
        Robosmoke,
        DarkBeamIn,
        BLOOD,
        WobbleSledge
    }
}
