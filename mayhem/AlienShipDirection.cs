/*
 * Byte-backed two-way direction of an alien ship: In or Out.
 */
namespace mayhem
{
    public enum AlienShipDirection : byte
    {
        In,
        Out
    }
}
