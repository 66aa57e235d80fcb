/*
 * Identifies the credits, controls and gamer-required screens, plus the demo-restriction screens.
 */
namespace mayhem
{
    public enum Screens
    {
        GamerRequiredOkScreen,
        Credits,
        Controls,
        // Demo requests
        XBoxLiveRequired,
        DemoOnlinePlayRestricted,
        DemoNoRightsToBuy
    }
}
