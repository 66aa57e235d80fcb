namespace mayhem
{
    // The various states a screen can transition between.
    public enum ScreenState
    {
        /// <summary>
        /// TransitionOn is 0, the default value for a new screen state.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
