using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    /// <summary>
    /// Holds a block texture and a ground texture under a name and an index.
    /// </summary>
    public class CubeTexturePack
    {
        public int index;
        public string name;

        public Texture2D texture;
        public Texture2D groundTexture;

        public CubeTexturePack()
        {
        }
    }
}
