/*
 * Fills one 16-by-16 chunk of the world with a fixed landmark. It builds an eight-step cinder
 * pyramid, a tall banded tower around WORLD_CENTER, and four glass towers standing on the pyramid
 * and mirrored across coordinate 127. The block at each cell depends only on its world coordinates
 * and constants, and build draws nothing from the random generator, so neighbouring chunks line up
 * without passing state between them. As a MayhemBuilder, GiantTower fills a chunk in build,
 * reseeds the shared Random in setSeed, and returns fresh copies from newInstance.
 */
using System;

using TechCraftEngine.WorldEngine;

using Microsoft.Xna.Framework;

namespace mayhem
{
    public class GiantTower : MayhemBuilder
    {
        /// <summary>
        /// Gap in blocks from the edges 0 and 127 before the pyramid begins; every other position
        /// is derived from it, so changing it moves the whole structure.
        /// </summary>
        int borderSize = 12;

        public GiantTower():
            base()
        {
        }

        /// <summary>
        /// r is reached through the MayhemBuilder type, so this reseeds the Random every
        /// builder shares, not just this one.
        /// </summary>
        public override void setSeed(int seed)
        {
            k = seed;
            MayhemBuilder.r = new Random(seed);

        }

        /// <summary>
        /// Walks 56 layers and the chunk's 16 by 16 world columns, picks a block type for each
        /// cell, and writes it, so every cell in those layers receives an AddBlock call, Empty
        /// included.
        /// </summary>
        public override void build(Region chunk)
        {
            // Reports progress through the inherited messageRelay, naming the chunk's world
            // position, before any block is placed.
            messageRelay.Message = "Generating {" + chunk.Position.x + ", " + chunk.Position.y + ", " + chunk.Position.z + "}";

            int width = 16;
            int depth = 16;
            for (int y = 0; y < 56; y++)
            {
                for (int x = chunk.Position.x; x < width + chunk.Position.x; x++)
                {
                    for (int z = chunk.Position.z; z < depth + chunk.Position.z; z++)
                    {
                        // isBrick[i] marks pyramid step i, the square inset borderSize + i from
                        // both edges and below height 1 + i. Any true entry puts the cell inside
                        // the pyramid, so layer y is solid from 13 + y to 114 - y on both axes,
                        // for example 16 to 111 at y = 3, and nothing remains above y = 7.
                        bool[] isBrick = new bool[8];
                        for (int i = 0; i < isBrick.Length; i++)
                        {
                            isBrick[i] = x > borderSize + (i) && z > borderSize + (i) && x < 127 - borderSize - (i) && z < 127 - borderSize - (i) && y < 1 + (i);
                        }

                        //Base definition
                        int baseStart = borderSize + (isBrick.Length);
                        // baseStart is 20, one past the innermost step. With baseSize 11 the low
                        // corner towers cover 21 to 30 on an axis and the mirrored ones 97 to 106.
                        int baseSize = 11;

                        BlockType buildType;

                        // Outside the pyramid every structure starts at y = 8, directly on top of
                        // it. The branches are tested in order, so the centre tower wins wherever
                        // it overlaps a corner tower, and any cell matching none becomes air.
                        if (!isBrick[0] &&
                            !isBrick[1] &&
                            !isBrick[2] &&
                            !isBrick[3] &&
                            !isBrick[4] &&
                            !isBrick[5] &&
                            !isBrick[6] &&
                            !isBrick[7])
                        {
                            // Centre tower: 19 by 19 columns, from WORLD_CENTER - 9 to + 9 on x
                            // and z, rising from y 8 to 50.
                            if (x > Constants.WORLD_CENTER.X - 10 && z > Constants.WORLD_CENTER.Z - 10 && x < Constants.WORLD_CENTER.X + 10 && z < Constants.WORLD_CENTER.Z + 10 && y < 51 && y > isBrick.Length - 1)
                            {
                                // Up to y 47, every layer with y % 4 == 0 is a solid support
                                // floor, and the layers between are filled green with support
                                // posts only in the four corner columns at ±9. Layers 48 to 50
                                // form a solid support cap.
                                if (y <= 47 && y % 4 != 0)
                                {
                                    if (
                                        (x == Constants.WORLD_CENTER.X - 9 && z == Constants.WORLD_CENTER.Z - 9) ||
                                        (x == Constants.WORLD_CENTER.X - 9 && z == Constants.WORLD_CENTER.Z + 9) ||
                                        (x == Constants.WORLD_CENTER.X + 9 && z == Constants.WORLD_CENTER.Z - 9) ||
                                        (x == Constants.WORLD_CENTER.X + 9 && z == Constants.WORLD_CENTER.Z + 9)
                                        )
                                        buildType = BlockType.CinderSupport;
                                    else
                                        buildType = BlockType.RadioactiveGreen;
                                }
                                else
                                    buildType = BlockType.CinderSupport;
                            }
                            else if (x > baseStart && z > baseStart && x < baseStart + baseSize && z < baseStart + baseSize && y < 39 && y > isBrick.Length - 1)
                            {
                                // Low x, low z corner tower. From y 8 to 34 it is glass with
                                // support posts in its corner columns at 21 and 30, and layers 35
                                // to 38 form a four-layer support cap.
                                if (y <= 34)
                                {
                                    if (x == baseStart + 1 && z == baseStart + 1 || x == baseStart + 1 && z == baseStart + baseSize - 1 || x == baseStart + baseSize - 1 && z == baseStart + 1 || x == baseStart + baseSize - 1 && z == baseStart + baseSize - 1)
                                        buildType = BlockType.CinderSupport;
                                    else
                                        buildType = BlockType.Glass;
                                }
                                else
                                    buildType = BlockType.CinderSupport;
                            }
                            else if (x < 127 - baseStart && z < 127 - baseStart && x > 127 - (baseStart + baseSize) && z > 127 - (baseStart + baseSize) && y < 39 && y > isBrick.Length - 1)
                            {
                                // Same tower mirrored to high x and high z, with its posts at 97
                                // and 106.
                                if (y <= 34)
                                {
                                    if (x == 127 - baseStart - 1 && z == 127 - baseStart - 1 || x == 127 - baseStart - 1 && z == 127 - (baseStart + baseSize) + 1 || x == 127 - (baseStart + baseSize) + 1 && z == 127 - baseStart - 1 || x == 127 - (baseStart + baseSize) + 1 && z == 127 - (baseStart + baseSize) + 1)
                                        buildType = BlockType.CinderSupport;
                                    else
                                        buildType = BlockType.Glass;
                                }
                                else
                                    buildType = BlockType.CinderSupport;
                            }
                            else if (x > baseStart && z < 127 - baseStart && x < baseStart + baseSize && z > 127 - (baseStart + baseSize) && y < 39 && y > isBrick.Length - 1)
                            {
                                // Tower at low x and high z, with posts at x 21 and 30 and z 97
                                // and 106.
                                if (y <= 34)
                                {
                                    if (x == baseStart + 1 && z == 127 - baseStart - 1 || x == baseStart + 1 && z == 127 - (baseStart + baseSize) + 1 || x == baseStart + baseSize - 1 && z == 127 - baseStart - 1 || x == baseStart + baseSize - 1 && z == 127 - (baseStart + baseSize) + 1)
                                        buildType = BlockType.CinderSupport;
                                    else
                                        buildType = BlockType.Glass;
                                }
                                else
                                    buildType = BlockType.CinderSupport;
                            }
                            else if (x < 127 - baseStart && z > baseStart && x > 127 - (baseStart + baseSize) && z < baseStart + baseSize && y < 39 && y > isBrick.Length - 1)
                            {
                                // Tower at high x and low z, the last mirror of the same pattern.
                                if (y <= 34)
                                {
                                    if (x == 127 - baseStart - 1 && z == baseStart + 1 || x == 127 - baseStart - 1 && z == baseStart + baseSize - 1 || x == 127 - (baseStart + baseSize) + 1 && z == baseStart + 1 || x == 127 - (baseStart + baseSize) + 1 && z == baseStart + baseSize - 1)
                                        buildType = BlockType.CinderSupport;
                                    else
                                        buildType = BlockType.Glass;
                                }
                                else
                                    buildType = BlockType.CinderSupport;
                            }
                            else
                                buildType = BlockType.Empty;
                        }
                        else
                        {
                            // Inside the pyramid, the block type is cinder block unless a brick
                            // band passes through the cell.
                            int v = isBrick.Length;

                            // isBrick[7] limits these bands to the innermost square, 20 to 107 on
                            // both axes. A stripe from 22 to 29, or from 98 to 105, along either
                            // axis turns the cell to brick, lining the bands up under the corner
                            // towers.
                            if (isBrick[7] &&
                                ((x > (borderSize + 1 + v) && x < (borderSize + 10 + v)) ||
                                (z > (borderSize + 1 + v) && z < (borderSize + 10 + v)) ||
                                (x < (127 - borderSize - 1 - v) && x > (127 - borderSize - 10 - v)) ||
                                (z < (127 - borderSize - 1 - v) && z > (127 - borderSize - 10 - v)))
                            )
                            {
                                buildType = BlockType.CinderBrick;
                            }
                            else
                            {
                                // A brick cross 15 blocks wide, WORLD_CENTER ± 7, runs along both
                                // axes through every step, the outer steps included.
                                if ((x > Constants.WORLD_CENTER.X - 8 && x < Constants.WORLD_CENTER.X + 8) ||
                                    (z > Constants.WORLD_CENTER.Z - 8 && z < Constants.WORLD_CENTER.Z + 8)
                                    )
                                    buildType = BlockType.CinderBrick;
                                else
                                    buildType = BlockType.CinderBlock;
                            }
                        }

                        // x % 16 and z % 16 turn world coordinates into chunk-local ones; for a
                        // chunk starting at a multiple of 16 they run 0 to 15.
                        chunk.AddBlock(x % 16, y, z % 16, buildType);
                    }
                }
            }

        }

        /// <summary>
        /// Returns a new GiantTower built with its default settings, such as borderSize 12.
        /// </summary>
        public override MayhemBuilder newInstance()
        {
            return new GiantTower();
        }
    }
}
