/*
 * Identifies the repeatable sounds: walking, the jetpack, and the jetpack beep.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace mayhem
{
    public enum RepeatableSounds
    {
        WalkingSound,
        JetpackSound,
        JetpackBeep
    }
}
