/*
 * Byte-backed request kinds: block world seed, block world sync, and avatar.
 */
namespace mayhem
{
    public enum RequestType : byte
    {
        BlockWorldSeed,
        BlockWorldSync,
        Avatar
    }
}
