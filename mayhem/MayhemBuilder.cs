using System;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    /// <summary>
    /// Base of the city builders. Every builder draws from the one shared Random that setSeed
    /// reseeds, so peers given the same seed build the same city.
    /// </summary>
    public abstract class MayhemBuilder : RegionBuilder, SeedBuilder
    {
        public static Random r = new Random();
        /// <summary>The seed last given to setSeed.</summary>
        public int k;
        public MessageRelay messageRelay = new MessageRelay();

        /// <summary>Wall and roof materials the buildings pick from.</summary>
        public static BlockType[] buildingTypes = { BlockType.CinderBlock, BlockType.CinderBrick, BlockType.Sand, (BlockType)10, (BlockType)11, (BlockType)12, (BlockType)13, (BlockType)14, (BlockType)15, (BlockType)16 };
        public static BlockType[] topperTypes = { BlockType.CinderSupport, BlockType.Glass, BlockType.RadioactiveGreen, (BlockType)17, (BlockType)18 };

        public abstract void setSeed(int seed);

        public abstract MayhemBuilder newInstance();
    }
}
