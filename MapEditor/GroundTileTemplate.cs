/*
 * Holds an 8 by 8 grid of short values and an atlas texture cell for one ground tile kind.
 */
using Microsoft.Xna.Framework;

namespace MapEditor
{
    public class GroundTileTemplate
    {
        public short[,] BuildingGrid = new short[8, 8];
        public Vector2 TextureCoord = new Vector2(0.0f, 0.0f);

        public GroundTileTemplate()
        {

        }

        
    }


}
