namespace mayhem
{
    /// <summary>
    /// Holds the settings of the current session, such as the type of game being played.
    /// </summary>
    public class SessionSettings
    {
        /// <summary>
        /// Sandbox is used until another mode is chosen; projectiles read this to decide whether
        /// aliens and ships can be hit.
        /// </summary>
        public GameType gameType = GameType.Sandbox;
    }
}
