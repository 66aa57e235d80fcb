/*
 * Byte-backed player animations: four idle variants plus walking, running, jumping, punching,
 * fainting, flying, hammer swings and throws.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace mayhem
{
    public enum PlayerAnimationType : byte
    {
        Idle1,
        Idle2,
        Idle3,
        Idle4,
        Walk,
        Run,
        Jump,
        Punch,
        Faint,
        Fly,
        SwingHammer,
        Throw
    }
}
