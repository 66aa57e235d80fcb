/*
 * Fills a static map from Screens keys to ready-made screen instances: message-only OkScreens
 * using the same font and no fog, plus the credits and controls screens. It then passes each
 * instance to the ScreenManager for initialization. Init must run before any lookup in screenMap.
 * The indexer assigns entries, so calling Init again replaces them instead of throwing on
 * duplicate keys.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using TechCraftEngine;

namespace mayhem
{
    public class ScreenConstants
    {
        public static Dictionary<Screens, GameScreen> screenMap = new Dictionary<Screens, GameScreen>();
        
        public static void Init(ScreenManager screenManager)
        {
            // Ok screens
            screenMap[Screens.GamerRequiredOkScreen] = new OkScreen("Guest profile detected. A gamer profile is required.\nPlease sign in or create a profile.", Fonts.Orion24, Fog.NONE);
            screenMap[Screens.XBoxLiveRequired] = new OkScreen("An XBox Live Gold account is required for online play.", Fonts.Orion24, Fog.NONE);

            // Demo screens
            screenMap[Screens.DemoOnlinePlayRestricted] = new OkScreen("Online play is restricted in the demo version. \n", Fonts.Orion24, Fog.NONE);
            screenMap[Screens.DemoNoRightsToBuy] = new OkScreen("Profile is not permitted to use marketplace. \n", Fonts.Orion24, Fog.NONE);
            
            screenMap[Screens.Credits] = new CreditScreen();
            screenMap[Screens.Controls] = new ControlsScreen();

            // Every value in the map is initialized, including entries that were already present
            // because the static dictionary is never cleared.
            foreach (GameScreen screen in screenMap.Values)
                screenManager.InitializeScreen(screen);
        }
    }

    
}
