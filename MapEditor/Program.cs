namespace MapEditor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the editor.
        /// </summary>
        static void Main(string[] args)
        {
            using (AvatarMayhemEditorGame game = AvatarMayhemEditorGame.getInstance())
            {
                game.Run();
            }
        }
    }
}
