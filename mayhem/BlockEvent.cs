/*
 * Holds a block's position, an integer block type, and a network-written flag that starts false.
 */
using Microsoft.Xna.Framework;

namespace mayhem
{
    public class BlockEvent
    {
        public Vector3 Position;
        public int BlockType;

        public bool IsNetworkWritten = false;

        public BlockEvent()
        {
        }
    }
}
