/*
 * Generates the city buildings in one region: setSeed reseeds MayhemBuilder's shared static
 * Random, and build lays down five box-shaped buildings at fixed offsets in the chunk. Each
 * building's height, width, depth, body block type and roof block type come from that shared
 * Random, so the result depends on the seed and on the order of every draw made from it after
 * reseeding.
 */
using System;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public class Metropolis : MayhemBuilder
    {
        public Metropolis()
        {

        }

        /// <summary>
        /// Replacing r with a new seeded Random lets the same seed regenerate the same buildings,
        /// provided the calls that draw from r come in the same order.
        /// </summary>
        public override void setSeed(int seed)
        {
            k = seed;
            MayhemBuilder.r = new Random(seed);
        }

        public override void build(Region chunk)
        {
            messageRelay.Message = "Generating {" + chunk.Position.x + ", "
            + chunk.Position.y + ", " + chunk.Position.z + "}";

            // Arguments are x offset, z offset, maximum width/depth and maximum height; the
            // offsets are chunk-local block coordinates.
            buildBuildings(chunk, 2, 2, 7, 42);
            buildBuildings(chunk, 9, 2, 5, 20);
            buildBuildings(chunk, 2, 9, 5, 26);
            buildBuildings(chunk, 8, 6, 6, 30);
            buildBuildings(chunk, 9, 10, 4, 20);
        }

        public void buildBuildings(Region chunk, int posOffsetX, int posOffsetZ, int buildingWidthMaxXZ, int buildingMaxY)
        {
            // Random.Next excludes its upper bound, so any index of the type arrays can be picked.
            var buildingType = buildingTypes[r.Next(0, buildingTypes.Length)];
            var topperType = topperTypes[r.Next(0, topperTypes.Length)];

            // Height falls in [4, buildingMaxY - 1] and width and depth in [2, buildingWidthMaxXZ
            // - 1]; for the first building that is a height of 4 to 41 and a footprint of 2 to 6,
            // so x spans at most 2 to 7.
            int buildingMaxHeight = r.Next(4, buildingMaxY);
            int buildingWidth = r.Next(2, buildingWidthMaxXZ);
            int buildingDepth = r.Next(2, buildingWidthMaxXZ);
            for (int y = 0; y < buildingMaxHeight; y++)
            {
                for (int x = posOffsetX; x < posOffsetX + buildingWidth; x++)
                {
                    for (int z = posOffsetZ; z < posOffsetZ + buildingDepth; z++)
                    {
                        BlockType type;
                        // Layers below the top use the body type and the last layer y = height - 1
                        // takes the roof type; for a height of 4, layers 0 to 2 are body and layer
                        // 3 is roof.
                        if (y < buildingMaxHeight - 1)
                        {
                            type = buildingType;
                        }
                        else if (y == buildingMaxHeight - 1)
                        {
                            type = topperType;
                        }
                        else
                        {
                            type = BlockType.Air;
                        }
                        chunk.AddBlock(x, y, z, type);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new generator, which still shares the static r with every other builder.
        /// </summary>
        public override MayhemBuilder newInstance()
        {
            return new Metropolis();
        }
    }
}
