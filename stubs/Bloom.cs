// Stand-in for the bloom post-process component: a renderer stand-in that leaves the frame as
// drawn. It keeps the settings it is given.
using Microsoft.Xna.Framework;

namespace mayhem
{
    /// <summary>A preset slot; the pass-through component reads nothing from it.</summary>
    public class BloomSettings
    {
        public static BloomSettings[] PresetSettings = new BloomSettings[7];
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
