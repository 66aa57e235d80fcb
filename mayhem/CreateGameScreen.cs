/*
 * Sets up a new match: players (online only), game type, map settings, start and back. The game
 * type is not stored on this screen. It lives in the game singleton's session settings, which
 * GameTypeSelected toggles and Update reads back into the entry label every frame. The player
 * count lives in this screen's own MultiplayerSettings. CreateGameSelected hands that object and
 * the online flag to the game's createGame, then calls createWorldThread. LoadContent replaces the
 * constructor's placeholder positions with a vertical column.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using com.dreamwagon.axe;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace mayhem
{
    /// <summary>
    /// Screen for setting up a new game.
    /// </summary>
    class CreateGameScreen : MenuScreen
    {
        #region Menu Entries

        MenuEntry playerCountEntry;
        MenuEntry gameTypeEntry;
        MenuEntry mapSettingsEntry;
        MenuEntry createGameEntry;
        MenuEntry backEntry;

        #endregion

        /// <summary>
        /// Owned by this screen; only gamerCount is changed here, and the whole object is passed to
        /// createGame when the game starts.
        /// </summary>
        MultiplayerSettings settings = new MultiplayerSettings();
        bool onlinePlay = false;
        
        string gameTypeString="";


        public CreateGameScreen(bool onlinePlay)
        {
            this.onlinePlay = onlinePlay;
            
            int menuEntryCounter = 0;

            // The counter advances even when this entry is not added, so in offline play the
            // indices given to the remaining entries start at 1.
            playerCountEntry = new MenuEntry("Players: " + settings.gamerCount, menuEntryCounter++);
            playerCountEntry.Font = Fonts.Orion36;
            playerCountEntry.Position = new Vector2(500, 0);
            playerCountEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(PlayerCountSelected);

            // The entry is always built so PlayerCountSelected and the field stay usable, but it
            // is listed only for online play.
            if (onlinePlay)
            {
                MenuEntries.Add(playerCountEntry);
            }

               
            gameTypeEntry = new MenuEntry("Game Type: ", menuEntryCounter++);
            gameTypeEntry.Font = Fonts.Orion36;
            gameTypeEntry.Position = new Vector2(500, 0);
            gameTypeEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(GameTypeSelected);
            MenuEntries.Add(gameTypeEntry);


            mapSettingsEntry = new MenuEntry("Map Settings", menuEntryCounter++);
            mapSettingsEntry.Font = Fonts.Orion36;
            mapSettingsEntry.Position = new Vector2(500, 0);
            mapSettingsEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(MapSettingsSelected);
            MenuEntries.Add(mapSettingsEntry);


            createGameEntry = new MenuEntry("Start Game ", menuEntryCounter++);
            createGameEntry.Font = Fonts.Orion36;
            createGameEntry.Position = new Vector2(500, 0);
            createGameEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(CreateGameSelected);
            MenuEntries.Add(createGameEntry);

            // Create our menu entries.
            //
            backEntry = new MenuEntry("Back", menuEntryCounter++);
            backEntry.Font = Fonts.Orion36;
            backEntry.Position = new Vector2(500, 0);
            backEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(BackSelected);
            MenuEntries.Add(backEntry);
        }

        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Positions come from the list index, so offline play leaves no gap where the
                // player count would sit: the first listed entry lands at y = 200 + 60 * 1 = 260,
                // the next at 320, each 300 pixels left of screen centre.
                MenuEntries[i].Position = new Vector2((int)GameProperties.ScreenCenterPoint.X-300, (200) + (60 * (i+1)));
            }

        }

        public void PlayerCountSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            // Steps the count up by one per selection and wraps to the minimum once it has reached
            // the maximum. The label is rebuilt right after so it shows the new value.
            settings.gamerCount = (settings.gamerCount < Constants.MAX_NETWORK_GAMERS) ? ++settings.gamerCount : Constants.MIN_NETWORK_GAMERS;
            playerCountEntry.Text = "Players: " + settings.gamerCount;
        }

        public void GameTypeSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
        //if game settings are city defence, change to sandbox, if sandbox chagne to cityDefense
            
            switch (AvatarMayhemGame.getInstance().sessionSettings.gameType)
            {
                // Only these two types swap; any other value falls through both cases and is left
                // as it is.
                case GameType.Sandbox:
                    {
                        AvatarMayhemGame.getInstance().sessionSettings.gameType = GameType.CityDefense;
                        break;
                    }//end Sandbox

                case GameType.CityDefense:
                    {
                        AvatarMayhemGame.getInstance().sessionSettings.gameType = GameType.Sandbox;
                        break;
                    }//end CityDefense
            }
        }

        public void MapSettingsSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            ScreenManager.AddScreen(new MapOptionsScreen());
        }
        public void CreateGameSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuSelect, AvatarMayhemAudio.Menu);

            // The game receives this screen, the locally edited settings and the online flag;
            // createWorldThread is called only after createGame returns.
            AvatarMayhemGame.getInstance().createGame(this,settings, onlinePlay);
            AvatarMayhemGame.getInstance().createWorldThread();
        }

        public void SelectMapSelected(object sender, MenuEntrySelectedEventArgs e)
        {

        }

        /// <summary>
        /// Event handler for when the Back menu entry is selected.
        /// </summary>
        public void BackSelected(object sender, EventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuSelect, AvatarMayhemAudio.Menu);
            ExitScreen();
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The label is rebuilt every frame from the shared session settings, so it follows
            // changes made by GameTypeSelected. An unrecognised type keeps the last text assigned.
            switch (AvatarMayhemGame.getInstance().sessionSettings.gameType)
            {
                case GameType.Sandbox:
                    {
                        gameTypeString = "Sandbox";
                        break;
                    }//end Sandbox
                case GameType.CityDefense:
                    {
                        gameTypeString = "City Defense";
                        break;
                    }//end CityDefense
            }//end switch
            gameTypeEntry.Text = "Game Type: " + gameTypeString;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            // The shared background is shifted by the inherited offset and drawn before the
            // entries in the same batch.
            spriteBatch.Draw(ScreenManager.screenBG, ScreenManager.screenBGPosition + offset, null, Color.White, 0f, ScreenManager.screenBGOrigin,
1, SpriteEffects.None, 1f);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // Nothing is highlighted while the screen is not active, for example when another
                // screen is on top.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }


            spriteBatch.End();
        }
    }
}
