/*
 * Drives the main menu and its submenus through simulated key presses, then checks the result on
 * the screen at the top of the screen manager's stack. MainMenu puts the shared game back in one
 * known state before each test: no world component, the screen manager present, unpaused, and only
 * the main menu open with its cursor on entry 0. Menus keep their cursor between visits, and
 * Choose moves down from wherever the cursor is. So First resets the private cursor by reflection
 * before Choose is used on a newly opened menu, and Selected reads that cursor back.
 */
using System.Linq;
using System.Reflection;
using mayhem;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing the "game" collection with NetworkTests makes xUnit run these tests one at a time,
    /// never alongside each other, since they all drive the one game instance.
    /// </summary>
    [Collection("game")]
    public class MenuTests
    {
        internal static AvatarMayhemGame Game { get { return GameDriver.Game; } }

        /// <summary>
        /// The cursor is private, so it is read by reflection; a renamed field makes GetField
        /// return null and the call throw.
        /// </summary>
        private static int Selected(MenuScreen screen)
        {
            return (int)typeof(MenuScreen).GetField("selectedEntry", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        /// <summary>Past the logo and Press Start, with only the main menu open on its first entry.</summary>
        internal static void MainMenu()
        {
            // Waits at most 600 frames for the logo to end; after that the method carries on in
            // whatever state the menu has reached.
            for (int i = 0; i < 600 && Game.mainMenuScreen.mainMenuState == MainMenuState.DWLogo; i++) GameDriver.Frames(1);
            // Enter is pressed only while Press Start is showing; on later calls the menu is
            // already past it and this is skipped.
            if (Game.mainMenuScreen.mainMenuState == MainMenuState.PressStart) GameDriver.Press(Keys.Enter);
            // Removing the world component takes the game from play back to the menus; the screen
            // manager must be a component for any screen to update.
            if (Game.sandbox != null) Game.Components.Remove(Game.sandbox);
            if (!Game.Components.Contains(Game.screenManager)) Game.Components.Add(Game.screenManager);
            Game.Paused = false;
            // Clearing the stack before adding the main menu leaves it as the only screen,
            // whatever the previous test left open.
            Game.screenManager.RemoveAllScreens();
            Game.screenManager.AddScreen(Game.mainMenuScreen);
            First(Game.mainMenuScreen);
            GameDriver.Frames(2);
        }

        /// <summary>Menus are kept between visits, so a test starts them on their first entry.</summary>
        internal static void First(GameScreen screen)
        {
            typeof(MenuScreen).GetField("selectedEntry", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, 0);
        }

        /// <summary>Moves down the main menu to an entry and selects it with A.</summary>
        internal static void Choose(int entry)
        {
            // The Down presses count from the current cursor, so the caller must have reset it
            // with First for the entry number to be absolute.
            for (int i = 0; i < entry; i++) GameDriver.Press(Keys.Down);
            GameDriver.Press(Keys.Space);
        }

        /// <summary>
        /// The last screen in the manager's list is the one on top; Last throws if no screen is
        /// open.
        /// </summary>
        private static GameScreen Top { get { return Game.screenManager.GetScreens().Last(); } }

        [Fact]
        public void TheLogoLeadsToPressStartAndStartLeadsToTheMainMenu()
        {
            MainMenu();
            DWLogoScreen logo = new DWLogoScreen();
            logo.LoadContent(Game.Content);
            // A freshly loaded logo screen replaces the kept one, so the logo runs again from its
            // start when the state is set back to DWLogo.
            typeof(MainMenuScreen).GetField("dwLogoScreen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game.mainMenuScreen, logo);
            Game.mainMenuScreen.mainMenuState = MainMenuState.DWLogo;
            GameDriver.Frames(2);
            // Two frames are not enough to leave the logo, so the state must still be DWLogo here.
            Assert.Equal(MainMenuState.DWLogo, Game.mainMenuScreen.mainMenuState);
            for (int i = 0; i < 600 && Game.mainMenuScreen.mainMenuState == MainMenuState.DWLogo; i++) GameDriver.Frames(1);
            Assert.Equal(MainMenuState.PressStart, Game.mainMenuScreen.mainMenuState);

            GameDriver.Press(Keys.Enter);

            Assert.Equal(MainMenuState.MainMenu, Game.mainMenuScreen.mainMenuState);
            // Pressing Enter makes player one's gamer the controlling player, and its profile
            // picture is loaded.
            Assert.Equal(Game.gamers[Microsoft.Xna.Framework.PlayerIndex.One].Gamertag, AvatarMayhemGame.controllingPlayer.gamer.Gamertag);
            Assert.NotNull(AvatarMayhemGame.controllingPlayer.profileImage);
        }

        [Fact]
        public void TheMainMenuSelectionWrapsAtBothEnds()
        {
            MainMenu();
            GameDriver.Press(Keys.Up);
            // From entry 0, Up wraps to the last entry, index 4, and Down from there wraps back to
            // 0.
            Assert.Equal(4, Selected(Game.mainMenuScreen));
            GameDriver.Press(Keys.Down);
            Assert.Equal(0, Selected(Game.mainMenuScreen));
        }

        [Fact]
        public void OptionsChangeTheMusicVolumeAndTheAxesAndBackCloses()
        {
            MainMenu();
            // The step is read first so the expected value follows from it: one press moves from
            // step to step + 1, and from STEP_MAX it wraps to 0.
            int step = Game.musicManager.Step;
            Choose(2);
            Assert.IsType<GlobalOptionsScreen>(Top);
            First(Top);

            GameDriver.Press(Keys.Space);
            Assert.Equal(step == MusicManager.STEP_MAX ? 0 : step + 1, Game.musicManager.Step);
            Assert.Equal(MusicManager.MUSIC_VOLUME_SCALAR * Game.musicManager.Step, MusicManager.musicVolume);

            // Choose is relative: from entry 0, Choose(2) reaches entry 2 and flips the y axis,
            // Choose(1) moves on to entry 3 and flips xz, and the last Choose(1) reaches entry 4,
            // which closes the screen.
            int y = AvatarMayhemGame.yControl, xz = AvatarMayhemGame.xzControl;
            Choose(2);
            Assert.Equal(-y, AvatarMayhemGame.yControl);
            Choose(1);
            Assert.Equal(-xz, AvatarMayhemGame.xzControl);
            Choose(1);
            Assert.IsType<MainMenuScreen>(Top);
        }

        [Fact]
        public void TheControlsPictureOpensFromOptionsAndCloses()
        {
            MainMenu();
            Choose(2);
            First(Top);
            // With the options cursor reset, entry 1 opens the controls picture, and B returns to
            // the options.
            Choose(1);
            Assert.IsType<ControlsScreen>(Top);
            GameDriver.Press(Keys.B);
            Assert.IsType<GlobalOptionsScreen>(Top);
        }

        [Fact]
        public void CreditsOpenAndBackClosesThem()
        {
            MainMenu();
            Choose(3);
            Assert.IsType<CreditScreen>(Top);
            GameDriver.Press(Keys.Escape);
            Assert.IsType<MainMenuScreen>(Top);
        }

        [Fact]
        public void InTrialOnlineGameShowsTheDemoRestriction()
        {
            MainMenu();
            // Trial mode is on here (NetworkTests turns it off only for its own tests), so Online
            // Game opens the restriction screen. Assert.Same checks that this is the one instance
            // kept in screenMap.
            Choose(1);
            Assert.Same(ScreenConstants.screenMap[Screens.DemoOnlinePlayRestricted], Top);
            GameDriver.Press(Keys.Space);
            Assert.IsType<MainMenuScreen>(Top);
        }

        [Fact]
        public void InTrialGetFullVersionTellsTheProfileItMayNotBuy()
        {
            MainMenu();
            // Y on the main menu asks for the full version; this profile gets the screen saying it
            // may not buy.
            GameDriver.Press(Keys.Y);
            Assert.Same(ScreenConstants.screenMap[Screens.DemoNoRightsToBuy], Top);
        }
    }
}
