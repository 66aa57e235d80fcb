/*
 * Holds an index and name for a MayhemBuilder. newInstance replaces the stored builder with a
 * freshly seeded new instance.
 */
namespace mayhem
{
    public class ArchitectureBuilder
    {
        public int index;
        public string name;
        public MayhemBuilder builder;

        public MayhemBuilder newInstance(int seed)
        {
            builder = builder.newInstance();
            builder.setSeed(seed);
            return builder;
        }
    }

}
