/*
 * Names the available songs; None stands for no song.
 */
namespace mayhem
{
    public enum SongType
    {
        Bruises,
        None
    }
}
