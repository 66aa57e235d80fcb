/*
 * Block event subtype whose factory returns a new event positioned at the origin.
 */
using Microsoft.Xna.Framework;

namespace mayhem
{
    public class BlockBuildEvent : BlockEvent
    {

        public BlockBuildEvent()
            : base()
        {
            Position = new Vector3();
        }

        public static BlockBuildEvent CreateEvent()
        {
            return new BlockBuildEvent();
        }
    }
}
