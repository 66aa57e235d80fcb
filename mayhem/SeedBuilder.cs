/*
 * Lets a builder receive an integer seed through setSeed.
 */
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public interface SeedBuilder
    {
        void setSeed(int seed);
    }
}
