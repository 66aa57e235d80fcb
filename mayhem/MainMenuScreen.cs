/*
 * Runs the title sequence as a state machine held in mainMenuState. The logo animation plays
 * first, then a pulsing press-start prompt waits for Start or Enter, then the menu list takes
 * input. Update advances the logo or the prompt's fade, HandleInput chooses which input applies to
 * the current state, and Draw chooses between the logo and the menu drawing path. Pressing Start
 * binds the controlling player to that pad and loads their avatar and profile, provided a gamer is
 * present for that pad index. The online and options screens are built once in LoadContent and
 * reused on every selection. The button and preview textures loaded there are kept in public
 * static fields.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using com.dreamwagon.axe;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace mayhem
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        Texture2D pressStartTexture;
        Vector2 pressStartOrigin;
        /// <summary>
        /// Fixed pixel positions for the Y button icon and the "Get Full Version" text shown in
        /// trial mode.
        /// </summary>
        Vector2 yBtnPosition = new Vector2(80,580);
        Vector2 demoTxtPosition = new Vector2(140, 590);

        public static Texture2D avatarPreviewBG;
        public static Texture2D mapPreviewBG;

        public static Texture2D XButton;
        public static Texture2D YButton;
        public static Texture2D AButton;
        public static Texture2D BButton;
        
        DWLogoScreen dwLogoScreen = new DWLogoScreen();
        /// <summary>
        /// Starts at DWLogo. Update moves it to PressStart once the logo is complete, and
        /// HandleInput moves it to MainMenu after a valid Start press.
        /// </summary>
        public MainMenuState mainMenuState = MainMenuState.DWLogo;

        /// <summary>
        /// Its value becomes the alpha of the press-start prompt in Update. It is reset each time
        /// it completes, so the fade repeats for as long as the prompt is shown.
        /// </summary>
        com.dreamwagon.axe.Tween pressStartTween = new Tween(40, 255, 1.2f, new Function(Function.PingPong));
        /// <summary>
        /// The alpha of 80 applies only until the first PressStart update overwrites it with the
        /// tween value.
        /// </summary>
        Color pressStartColor = new Color(255, 255, 255, 80);

        /// <summary>
        /// Null until LoadContent runs. MultiPlayerSelected and OptionsSelected add these same
        /// instances each time, so they rely on LoadContent having been called.
        /// </summary>
        MultiPlayerSelectScreen multiPlayerScreen = null;
        GlobalOptionsScreen globalOptionsScreen = null;

        #region Menu Entries
        MenuEntry singlePlayerEntry;
        MenuEntry multiPlayerEntry;
        MenuEntry optionsEntry;
        MenuEntry creditsEntry;
        MenuEntry quitEntry;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
        {
            // DrawMainMenu draws the game logo itself, in both the press-start and menu states.
            DrawGameLogo = false;

            int menuEntryCounter = 0;

            // Create our menu entries.
            //
            singlePlayerEntry = new MenuEntry("Offline Game", menuEntryCounter++);
            singlePlayerEntry.Font = Fonts.Orion36;
            // These positions are placeholders; LoadContent replaces every entry's position.
            singlePlayerEntry.Position = new Vector2(500, 0);
            singlePlayerEntry.Selected += SinglePlayerSelected;
            singlePlayerEntry.SelectedTextColor = Color.SkyBlue;
            MenuEntries.Add(singlePlayerEntry);

            multiPlayerEntry = new MenuEntry("Online Game ", menuEntryCounter++);
            multiPlayerEntry.Font = Fonts.Orion36;
            multiPlayerEntry.Position = new Vector2(500, 50);
            multiPlayerEntry.Selected += MultiPlayerSelected;
            multiPlayerEntry.SelectedTextColor = Color.SkyBlue;
            MenuEntries.Add(multiPlayerEntry);

            optionsEntry = new MenuEntry("Options", menuEntryCounter++);
            optionsEntry.Font = Fonts.Orion36;
            optionsEntry.Position = new Vector2(500, 50);
            optionsEntry.Selected += OptionsSelected;
            optionsEntry.SelectedTextColor = Color.SkyBlue;
            MenuEntries.Add(optionsEntry);

            creditsEntry = new MenuEntry("Credits", menuEntryCounter++);
            creditsEntry.Font = Fonts.Orion36;
            creditsEntry.Position = new Vector2(500, 50);
            creditsEntry.Selected += CreditsSelected;
            creditsEntry.SelectedTextColor = Color.SkyBlue;
            MenuEntries.Add(creditsEntry);

            quitEntry = new MenuEntry("Quit", menuEntryCounter++);
            quitEntry.Font = Fonts.Orion36;
            quitEntry.Position = new Vector2(500, 50);
            quitEntry.SelectedTextColor = Color.SkyBlue;
            // A handler taking plain EventArgs is accepted here because delegate parameters are
            // contravariant.
            quitEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(ExitGame);
            MenuEntries.Add(quitEntry);
        }


        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;            
            dwLogoScreen.LoadContent(content);

            XButton = content.Load<Texture2D>("UI\\Buttons\\XButton");
            YButton = content.Load<Texture2D>("UI\\Buttons\\YButton");
            AButton = content.Load<Texture2D>("UI\\Buttons\\AButton");
            BButton = content.Load<Texture2D>("UI\\Buttons\\BButton");

            avatarPreviewBG = content.Load<Texture2D>("UI\\Menu\\previewBG");
            pressStartTexture = content.Load<Texture2D>("UI\\Menu\\pressStart");
            // Centre origin, so drawing at ScreenCenterPoint centres the prompt. Integer division
            // truncates, so a width of 301 gives an x origin of 150.
            pressStartOrigin = new Vector2(pressStartTexture.Width / 2, pressStartTexture.Height / 2);

            mapPreviewBG = content.Load<Texture2D>("UI\\Menu\\mapPreviewBG");

            multiPlayerScreen = new MultiPlayerSelectScreen();

            globalOptionsScreen = new GlobalOptionsScreen();
            
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Entry i is placed at y = 220 + 60 * (i + 1), giving 280, 340, 400, 460 and 520
                // for the five entries, each 200 pixels left of screen centre.
                MenuEntries[i].Position = new Vector2((int)GameProperties.ScreenCenterPoint.X-200, (220) + (60 * (i + 1)));
                
            }
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Single Player menu entry is selected.
        /// </summary>
        public void SinglePlayerSelected(object sender, MenuEntrySelectedEventArgs e)
        {

            ScreenManager.AddScreen(new CreateGameScreen(false));

        }

        /// <summary>
        /// Event handler for when the Multiplayer menu entry is selected.
        /// </summary> 
        public void MultiPlayerSelected(object sender, MenuEntrySelectedEventArgs e)
        {

            // Trial mode always gets the restriction notice. Otherwise the online screen opens
            // only when the controlling player's pad index passes the Gold LIVE check.
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(ScreenConstants.screenMap[Screens.DemoOnlinePlayRestricted]);
            }
            else
            {
                if (AvatarMayhemGame.controllingPlayer.playerIndex.IsConnectedGoldToLIVE())
                {
                    ScreenManager.AddScreen(multiPlayerScreen);
                }
                else
                {
                    ScreenManager.AddScreen(ScreenConstants.screenMap[Screens.XBoxLiveRequired]);
                }
            }
        }

        public void OptionsSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            ScreenManager.AddScreen(globalOptionsScreen);
        }
        public void CreditsSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            GameScreen creditsScreen = ScreenConstants.screenMap[Screens.Credits];
            ScreenManager.AddScreen(creditsScreen);
        }
        /// <summary>
        /// Event handler for when the Quit menu entry is selected.
        /// </summary>
        public void ExitGame(object sender, EventArgs e)
        {
            AvatarMayhemGame.getInstance().ExitGame();
        }


        public override void HandleInput()
        {
            if (mainMenuState == MainMenuState.PressStart)
            {
                // The Enter key test does not depend on the pad index. A keyboard press is
                // therefore taken by pad One, the first index tested.
                for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; ++playerIndex)
                {
                    // Pads are tested from One to Four and the loop breaks on the first hit, so if
                    // several pads press Start together, the lowest index wins.
                    if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed || InputManager.IsKeyTriggered(Keys.Enter))
                    {
                        AudioManager.Play(AvatarMayhemAudio.MenuSelect, AvatarMayhemAudio.Menu);
                        // With no gamer for that pad, a notice is shown and the state stays
                        // PressStart, so another press can be tried.
                        if (!AvatarMayhemGame.getInstance().gamers.ContainsKey(playerIndex))
                        {
                            /** If they don't have a gamer present, then we can't do anything. Inform them. **/
                            ScreenManager.AddScreen(ScreenConstants.screenMap[Screens.GamerRequiredOkScreen]);
                            break;
                        }
                        else
                        {
                            // The controlling index is stored in both the input manager and the
                            // game before LoadAvatarAndProfile runs.
                            InputManager.setControllingPlayer(playerIndex);
                            mainMenuState = MainMenuState.MainMenu;
                            AvatarMayhemGame.controllingPlayer.playerIndex = playerIndex;
                            AvatarMayhemGame.getInstance().LoadAvatarAndProfile();
                            break;
                        }
                    }
                }
            }
            else if(mainMenuState != MainMenuState.DWLogo)
            {
                this.HandleMenuInput();
            }
        }

        /// <summary>
        /// Menu navigation is handled here rather than by the base class, because the HandleInput
        /// override never calls base.HandleInput.
        /// </summary>
        public void HandleMenuInput()
        {

            int previousSelection = selectedEntry;

            if (InputManager.IsActionTriggered(InputManager.Action.CursorUp) || InputManager.IsActionTriggered(InputManager.Action.CursorLeft))
            {
                AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
                // Wraps to the last entry, so pressing Up on entry 0 of five selects entry 4.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = MenuEntries.Count - 1;

                OnSelectMove(selectedEntry);
            }

            // Right works like Down, and Left like Up. Down past the last entry wraps back to 0.
            if (InputManager.IsActionTriggered(InputManager.Action.CursorDown) || InputManager.IsActionTriggered(InputManager.Action.CursorRight))
            {
                AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
                selectedEntry++;

                if (selectedEntry >= MenuEntries.Count)
                    selectedEntry = 0;

                OnSelectMove(selectedEntry);
            }

            if (InputManager.IsActionTriggered(InputManager.Action.Ok))
            {
                AudioManager.Play(AvatarMayhemAudio.MenuSelect, AvatarMayhemAudio.Menu);
                // Raises the Selected event of the current entry, which runs the handler wired in
                // the constructor.
                OnSelectEntry(selectedEntry);
            }

            // Y does nothing outside trial mode. In trial mode it opens the marketplace for the
            // controlling player, or shows a notice if that player cannot buy.
            if (InputManager.IsGamePadYTriggered())
            {
                if (Guide.IsTrialMode)
                {
                    PlayerIndex playerIndex = AvatarMayhemGame.controllingPlayer.playerIndex;
                    if (playerIndex.CanBuyGame())
                    {
                        Guide.ShowMarketplace(playerIndex);
                    }
                    else
                    {
                        ScreenManager.AddScreen(ScreenConstants.screenMap[Screens.DemoNoRightsToBuy]);
                    }
                }
            }
        }
        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            if (mainMenuState == MainMenuState.DWLogo)
            {

                dwLogoScreen.Update(gameTime);

                if (dwLogoScreen.IsComplete())
                {
                    mainMenuState = MainMenuState.PressStart;
                }
               
            }
            else if (mainMenuState == MainMenuState.PressStart)
            {
                pressStartTween.Update(gameTime);
                // The tween runs from 40 to 255, so the cast to byte stays in range.
                pressStartColor.A = (byte)pressStartTween.Value;

                if (pressStartTween.IsComplete())
                    pressStartTween.Reset();
            }

            // The base update runs in every state, including while the logo plays.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Only the logo is drawn during DWLogo; both later states go through DrawMainMenu.
            if (mainMenuState == MainMenuState.DWLogo)
            {
                dwLogoScreen.Draw(gameTime, ScreenManager.SpriteBatch);
            }
            else
            {
                DrawMainMenu(gameTime);
            }

        }
        public void DrawMainMenu(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The logo batch is ended separately, because the press-start prompt needs its own
            // batch settings.
            spriteBatch.Begin();

            spriteBatch.Draw(ScreenManager.gameLogo, ScreenManager.logoPosition, null, Color.White, 0f,
            ScreenManager.logoOrigin, 1, SpriteEffects.None, 1f);

            spriteBatch.End();

            /**
             * If they are in the Press Start state, then divert to this spritebatch Draw state.
             **/
            if (mainMenuState == MainMenuState.PressStart)
            {
                // NonPremultiplied blending lets the alpha of pressStartColor alone fade the
                // texture, without scaling its RGB values.
                spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
                spriteBatch.Draw(pressStartTexture, GameProperties.ScreenCenterPoint, null, pressStartColor, 0f,
                pressStartOrigin, .7f, SpriteEffects.None, 1f);
                spriteBatch.End();
                // Returning here keeps the background and entries hidden until Start has been
                // pressed.
                return;
            }
           
            
            // Center the SCREEN
            spriteBatch.Begin();
            spriteBatch.Draw(ScreenManager.screenBG, ScreenManager.screenBGPosition + offset, null, Color.White, 0f, ScreenManager.screenBGOrigin,
            1, SpriteEffects.None, 1f);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // Nothing is highlighted while another screen has focus.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime); 
            }

            // In trial mode the outline is drawn first and the white text on top at the same
            // position, in the same batch as the entries.
            if (Guide.IsTrialMode)
            {
                spriteBatch.Draw(YButton, yBtnPosition, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                Fonts.DrawTextOutline(spriteBatch, Fonts.Orion18, "Get Full Version", demoTxtPosition, Color.Black, 1f, 3f); 
                spriteBatch.DrawString(Fonts.Orion18, "Get Full Version", demoTxtPosition, Color.White);
            }
            spriteBatch.End();
        }
        #endregion
    }
}
