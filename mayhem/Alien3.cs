namespace mayhem
{
    /// <summary>
    /// Fixed avatar appearance kept as raw description bytes. Its appearance is missing art: the
    /// description is blank.
    /// </summary>
    public class Alien3
    {
        public static byte[] getDescription()
        {
            return new byte[Constants.AVATAR_DESCRIPTION_LENGTH];
        }
    }
}
