/*
 * Holds one public, mutable message string that starts out empty.
 */
namespace mayhem
{
    public class MessageRelay
    {
        public string Message = "";

       


    }
}
