using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace mayhem
{
    /// <summary>
    /// The trailing comments must match the implicit values if members are reordered.
    /// </summary>
    public enum NotifyType
    {
        JOIN,               // 0
        LEAVE,              // 1
        SESSIONEND,         // 2
        FRAG,               // 3
        GAMEOVER            // 4
    }

    /// <summary>
	/// This enum is used to store the extended SessionProperties of each gameSession object.
    /// </summary>
    public enum SessionProperties
    {
        /// <summary>
        /// Its value, 0, is the index given by the trailing comment.
        /// </summary>
        MapTypes          // 0
    }
}
