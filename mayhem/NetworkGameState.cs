/*
 * Byte-backed phases of a networked game: Initializing, Playing and Ended.
 */
namespace mayhem
{
    public enum NetworkGameState : byte
    {
        Initializing,
        Playing,
        Ended
    }
}
