/*
 * Fills a 16 by 85 by 16 region with fixed horizontal layers of sand, grass and snow, topped by
 * air. Just above the snow, a one-block dirt ring runs along the region's outer edge. setSeed
 * stores the seed and creates a new Random from it. newInstance hands out fresh builders of the
 * same kind.
 */
using System;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public class AncientCaves : MayhemBuilder
    {
        private int seed;
        /// <summary>
        /// Static, so it is shared by every AncientCaves instance: a setSeed call on any instance
        /// replaces the generator for all of them.
        /// </summary>
        private static Random r;

        public override void setSeed(int seed)
        {
            this.seed = seed;
            r = new Random(seed);
        }

        /// <summary>
        /// The returned builder starts with seed 0 and keeps it until its own setSeed is called.
        /// </summary>
        public override MayhemBuilder newInstance()
        {
            return new AncientCaves();
        }

        public override void build(Region chunk)
        {
            // Integer division splits this height: 85 / 4 = 21 and 85 / 2 = 42. Rows 0 to 20 are
            // sand, rows 21 to 41 are grass, row 42 is snow, row 43 holds the dirt ring, and rows
            // 44 to 84 are air.
            int height = 85;
            int width = 16;
            int length = 16;

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    for (int z = 0; z < length; ++z)
                    {
                        BlockType bt;
                        if (y < height / 4)
                            bt = BlockType.Sand;
                        else if (y < height / 2)
                            bt = BlockType.Grass;
                        else if (y == height / 2)
                        {
                            bt = BlockType.Snow;
                        }
                        else
                        {
                            // The ring covers only the border cells, where x or z is 0 or 15, of
                            // the single row height / 2 + 1 (row 43). Every other cell above the
                            // snow is air.
                            if (y == height / 2 + 1 && (x == 0 || x == width - 1 || z == 0 || z == length - 1))
                                bt = BlockType.Dirt;
                            else
                                bt = BlockType.Air;
                        }
                        chunk.AddBlock(x, y, z, bt);
                    }
                }
            }
        }
    }
}
