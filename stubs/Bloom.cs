// Stand-in for the bloom post-process component: a renderer stand-in that leaves the frame as
// drawn. It keeps the settings it is given.
using Microsoft.Xna.Framework;

namespace mayhem
{
    public class BloomSettings
    {
        public readonly string Name;
        public readonly float BloomThreshold, BlurAmount, BloomIntensity, BaseIntensity, BloomSaturation, BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings("Default", 0.25f, 4, 1.25f, 1, 1, 1),
            new BloomSettings("Soft", 0, 3, 1, 1, 1, 1),
            new BloomSettings("Desaturated", 0.5f, 8, 2, 1, 0, 1),
            new BloomSettings("Saturated", 0.25f, 4, 2, 1, 2, 0),
            new BloomSettings("Blurry", 0, 2, 1, 0.1f, 1, 1),
            new BloomSettings("Subtle", 0.5f, 2, 1, 1, 1, 1),
            new BloomSettings("Gentle", 0.6f, 2, 0.6f, 1, 1, 1),
        };
    }

    public class BloomComponent
    {
        public BloomComponent(Game game) { }

        public BloomSettings Settings { get; set; }

        public void LoadContent() { }

        public void BeginDraw() { }

        public void Draw(GameTime gameTime) { }
    }
}
