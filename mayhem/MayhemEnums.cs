/*
 * Byte-backed enums naming the game modes, scene presets and map day or night options.
 */
using Microsoft.Xna.Framework.Graphics;



namespace mayhem
{
    public enum GameMode : byte
    {
        Destroy,
        Versus
    }

    public enum Scene : byte
    {
        Morning,
        Night,
        Stormy
    }

    public enum MapOption : byte
    {
        Day,
        Night
    }


}
