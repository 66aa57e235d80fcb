using Microsoft.Xna.Framework.GamerServices;

namespace mayhem
{
    /// <summary>
    /// Configure characteristics of this game instance
    /// </summary>
    public class MultiplayerSettings
    {
        /// <summary>
        /// Defaults to four. Nothing here limits the value, so callers can set any count.
        /// </summary>
        public int gamerCount = 4;

        public MultiplayerSettings()
        {
        }
        
    }

}
