/*
 * Byte-backed player equipment choice: Build, Rocks, Moltov, Bomb or Energy.
 */
using Microsoft.Xna.Framework;

namespace mayhem
{
    public enum PlayerEquipState : byte
    {
        Build,
        Rocks,
        Moltov,
        Bomb,
        Energy
    }
}
