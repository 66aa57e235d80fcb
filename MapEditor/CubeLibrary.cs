/*
 * Builds the table of cube kinds: a 16 by 16 texture atlas gives 256 templates, one per atlas
 * cell. TX_ATLAS is the width of one cell as a fraction of the atlas, 1/16 = 0.0625.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace MapEditor
{
    public class CubeLibrary
    {
        public static float GRID_SIZE = 16;
        public static float TX_ATLAS = 1f / GRID_SIZE;
        
        public static CubeTemplate[] CUBE_TEMPLATES = new CubeTemplate[(int)(GRID_SIZE * GRID_SIZE)];

        public static void LoadCubeAssets(ContentManager content, GraphicsDevice gr)
        {
            int txLoaderX = 0;
            int txLoaderZ = 0;


            int i = 0;
            
            // Cells are filled row by row, so template i gets atlas cell (i % 16, i / 16); for
            // example, i = 17 gives (1, 1).
            while (i < GRID_SIZE * GRID_SIZE)
            {
                CUBE_TEMPLATES[i] = new CubeTemplate(i, new Vector2(txLoaderX, txLoaderZ));
                     
                txLoaderX++;

                // After the last column of a row (i = 15, 31, …) the next template starts column 0
                // of the next row.
                if (i % GRID_SIZE == GRID_SIZE - 1)
                {
                    txLoaderZ++;
                    txLoaderX = 0;
                }

                i++;
            }
        }
    }
}
