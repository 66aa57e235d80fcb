/*
 * Byte-backed choice of game mode: free sandbox play or city defense.
 */
namespace mayhem
{
    public enum GameType : byte
    {
        Sandbox,
        CityDefense
    }
}
