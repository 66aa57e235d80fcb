namespace mayhem
{
    /// <summary>
    /// This is information we need for a flow chart when presenting the main menu.
    /// </summary>
    public enum MainMenuState
    {
        /// <summary>
        /// DWLogo is 0, so a default-valued state starts here.
        /// </summary>
        DWLogo,
        PressStart,
        MainMenu
    }
}
