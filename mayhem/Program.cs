namespace mayhem
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AvatarMayhemGame game = AvatarMayhemGame.getInstance())
            {
                game.Run();
            }
        }
    }
#endif
}
