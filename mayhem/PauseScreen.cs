/*
 * Runs the in-game pause menu from the controlling player's gamepad. Update polls the pad each
 * frame and moves a selection among Back, Controls and Quit, with a repeat delay. It also switches
 * among three states: the menu, a controls image, and a quit confirmation. Draw renders the
 * current state inside its own sprite batch. Choosing Back clears the game's Paused flag.
 * Confirming quit rebuilds the screen stack around the main menu, drops the sandbox and ends the
 * network session. Presses are detected by comparing this frame's pad state with the previous one,
 * so Update must run once per frame.
 */
using com.dreamwagon.axe;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace mayhem
{
    public class PauseScreen
    {
        public enum PauseMenuState
        {
            PauseMenu, QuitAreYouSure, Controls
        }

        /// <summary>
        /// MOVE_BUFF is the thumbstick dead zone on Y. MOVE_DELAY is in milliseconds, the same unit
        /// that Update adds to moveDelayCounter.
        /// </summary>
        const float MOVE_BUFF = 0.010f;
        const float MOVE_DELAY = 200f;

        private GamePadState currentGamePadState, lastGamePadState;

        private PauseMenuState pauseMenuState = PauseMenuState.PauseMenu;

        private float moveDelayCounter = 0;
        private int selectedIndex = 0;
        /// <summary>
        /// Holds three entries, and Update keeps selectedIndex within 0..2 so it always indexes
        /// this array.
        /// </summary>
        private MenuEntry[] pauseEntries = new MenuEntry[3];

        /// <summary>
        /// Anchor for the quit prompt's button icons and labels; each offset below is added to it
        /// in Draw.
        /// </summary>
        Vector2 pauseMenuPosition = new Vector2(GameProperties.ScreenCenterPoint.X, GameProperties.ScreenCenterPoint.Y + 80);
        Vector2 areYouSurePos = new Vector2(640, 280);

        Vector2 AOffset = new Vector2(-290f, 80f);
        Vector2 BOffset = new Vector2(290f, 80f);

        Vector2 QuitOffset = new Vector2(-220f, 80f);
        Vector2 BackOffset = new Vector2(105f, 80f);

        bool onlinePlay = false;

        /// <summary>
        /// Its Value scales the selected entry and the quit prompt in Draw. Update resets it
        /// whenever it completes, so the pulse keeps repeating.
        /// </summary>
        Tween menuEntryTween = new Tween(1.15f, 1.3f, 0.75f, new Function(Function.PingPong));

        public PauseScreen(bool onlinePlay)
        {

            this.onlinePlay = onlinePlay;

            int i = 0;
            pauseEntries[0] = new MenuEntry("Back", i++);
            pauseEntries[0].Position = new Vector2(400, 340);
            pauseEntries[1] = new MenuEntry("Controls", i++);
            pauseEntries[1].Position = new Vector2(400, 420);
            pauseEntries[2] = new MenuEntry("Quit", i++);
            pauseEntries[2].Position = new Vector2(400, 500);
        }

        public void Update(GameTime gameTime)
        {
            // Time since the last attempted move. For example, holding the stick at about 16 ms
            // per frame passes 200 ms after 13 frames, so the selection steps roughly five times a
            // second.
            moveDelayCounter += gameTime.ElapsedGameTime.Milliseconds;
            menuEntryTween.Update(gameTime);
            if (menuEntryTween.IsComplete())
            {
                menuEntryTween.Reset();
            }

            // The previous state is saved before reading the new one, so the A/B checks below fire
            // only on the frame a button goes down.
            lastGamePadState = currentGamePadState;
            currentGamePadState = GamePad.GetState(InputManager.controllingPlayer);

            Vector2 stickDirection = currentGamePadState.ThumbSticks.Left;

            // IF We are Moving in the Y Direction
            if (stickDirection.Y > MOVE_BUFF)
            {
                // Stick movement is handled in every state, so selectedIndex can change while the
                // controls or quit screens are showing.
                if (moveDelayCounter > MOVE_DELAY)
                {
                    // The counter resets even at the top entry, where the index does not change,
                    // so each held attempt waits a full delay.
                    moveDelayCounter = 0f;
                    if (selectedIndex > 0)
                    {
                        AudioManager.Play(AvatarMayhemAudio.MenuMove);
                        selectedIndex--;
                    }
                }
            }

            if (stickDirection.Y < -MOVE_BUFF)
            {
                if (moveDelayCounter > MOVE_DELAY)
                {
                    moveDelayCounter = 0f;
                    // With three entries the index stops at 2; pushing further down only resets
                    // the counter.
                    if (selectedIndex < pauseEntries.Length - 1)
                    {
                        AudioManager.Play(AvatarMayhemAudio.MenuMove);
                        selectedIndex++;
                    }
                }
            }

            // Check If "A" Button Was Pressed On Controller
            if (pauseMenuState == PauseMenuState.PauseMenu)
            {

                // A held A button triggers only once, because the press must be new this frame.
                if (currentGamePadState.Buttons.A == ButtonState.Pressed &&
                    lastGamePadState.Buttons.A != ButtonState.Pressed)
                {
                    if (selectedIndex == 0)
                    {
                        // Back only unpauses the game; pauseMenuState stays PauseMenu, so the menu
                        // reopens in the same state.
                        AvatarMayhemGame.getInstance().Paused = false;
                    }
                    else if (selectedIndex == 1)
                    {
                        pauseMenuState = PauseMenuState.Controls;
                    }
                    else if (selectedIndex == 2)
                    {
                        pauseMenuState = PauseMenuState.QuitAreYouSure;
                    }
                    AudioManager.Play(AvatarMayhemAudio.MenuSelect);
                }

            }
            else if (pauseMenuState == PauseMenuState.Controls)
            {

                // && binds tighter than ||, so this reads as (new A press) or (new B press).
                if (currentGamePadState.Buttons.A == ButtonState.Pressed &&
                    lastGamePadState.Buttons.A != ButtonState.Pressed ||

                    currentGamePadState.Buttons.B == ButtonState.Pressed &&
                    lastGamePadState.Buttons.B != ButtonState.Pressed)
                {
                    // Go Back To Main Menu Screen
                    AudioManager.Play(AvatarMayhemAudio.MenuMove);
                    pauseMenuState = PauseMenuState.PauseMenu;
                }

            }
            else if (pauseMenuState == PauseMenuState.QuitAreYouSure)
            {

                // Quit
                if (currentGamePadState.Buttons.A == ButtonState.Pressed &&
                    lastGamePadState.Buttons.A != ButtonState.Pressed)
                {
                    AudioManager.Play(AvatarMayhemAudio.MenuSelect);
                    // Order matters here. The main menu replaces every screen, and the screen
                    // manager is re-added as a component if it had been removed. Only then are the
                    // sandbox component and reference dropped and the session ended.
                    AvatarMayhemGame.getInstance().screenManager.RemoveAllScreens();
                    AvatarMayhemGame.getInstance().screenManager.AddScreen(AvatarMayhemGame.getInstance().mainMenuScreen);

                    if(!AvatarMayhemGame.getInstance().Components.Contains(AvatarMayhemGame.getInstance().screenManager))
                        AvatarMayhemGame.getInstance().Components.Add(AvatarMayhemGame.getInstance().screenManager);

                    AvatarMayhemGame.getInstance().Components.Remove(AvatarMayhemGame.getInstance().sandbox);
                    AvatarMayhemGame.getInstance().sandbox = null;

                    // End Session
                    AvatarMayhemGame.endSession();
                }

                // Go Back
                if (currentGamePadState.Buttons.B == ButtonState.Pressed &&
                    lastGamePadState.Buttons.B != ButtonState.Pressed ||

                    currentGamePadState.Buttons.Back == ButtonState.Pressed)
                {
                    // Unlike B, Back is tested as held rather than as a new press. With && binding
                    // first, this reads as (new B press) or (Back held).
                    AudioManager.Play(AvatarMayhemAudio.MenuSelect);
                    pauseMenuState = PauseMenuState.PauseMenu;
                }

            }
        }

        public void Draw(GameTime gameTime)
        {
            // Draw calls Begin and End itself, so it cannot be called while another Begin on the
            // same spriteBatch is open.
            SpriteBatch spriteBatch = AvatarMayhemGame.getInstance().spriteBatch;

            spriteBatch.Begin();

            // The background fills the screen before any state-specific content is drawn over it.
            spriteBatch.Draw(ScreenManager.screenBG, AvatarMayhemGame.ScreenSize, Color.White);

            if (pauseMenuState == PauseMenuState.PauseMenu)
            {
                for (int i = 0; i < pauseEntries.Length; i++)
                {
                    MenuEntry entry = pauseEntries[i];

                    if (i == selectedIndex)
                    {
                        // The selected entry is drawn as a teal outline followed by white text,
                        // both scaled by the tween's current value. The other entries use a fixed
                        // scale of 1.02.
                        Fonts.DrawTextOutline(spriteBatch, Fonts.Orion24, entry.Text, entry.Position, Color.Teal, menuEntryTween.Value, 2f);
                        spriteBatch.DrawString(Fonts.Orion24, entry.Text, entry.Position, Color.White, 0, Vector2.Zero, menuEntryTween.Value, SpriteEffects.None, 1);
                    }
                    else
                    {
                        Fonts.DrawTextOutline(spriteBatch, Fonts.Orion24, entry.Text, entry.Position, Color.Teal, 1.020f, 2f);
                        spriteBatch.DrawString(Fonts.Orion24, entry.Text, entry.Position, Color.White, 0, Vector2.Zero, 1.020f, SpriteEffects.None, 1);
                    }

                }

            }
            else if (pauseMenuState == PauseMenuState.Controls)
            {
                // The controls state shows a single image drawn from the top-left corner.
                spriteBatch.Draw(AssetLibrary.Controls, Vector2.Zero, Color.White);

            }
            else
            {
                // Reached only in QuitAreYouSure, the one state not handled above.
                Fonts.DrawCenteredTextOutline(spriteBatch, Fonts.Orion36, "Quit? Are you sure?", areYouSurePos, Color.Teal, menuEntryTween.Value, 2f);
                Fonts.DrawCenteredText(spriteBatch, Fonts.Orion36, "Quit? Are you sure?", areYouSurePos, Color.White, menuEntryTween.Value);
                // The A icon sits 290 px left of the anchor and the B icon 290 px right, both 80
                // px below it.
                spriteBatch.Draw(MainMenuScreen.AButton, pauseMenuPosition + AOffset, Color.White);
                spriteBatch.Draw(MainMenuScreen.BButton, pauseMenuPosition + BOffset, Color.White);

                // Always Say Back Instead
                spriteBatch.DrawString(Fonts.Orion24, "No, Go Back", pauseMenuPosition + BackOffset, Color.White);

                // "Yes, Quit" sits 220 px left of the anchor, near the A icon, matching A as the
                // quit button in Update. "No, Go Back" sits 105 px right, on the B side.
                spriteBatch.DrawString(Fonts.Orion24, "Yes, Quit", pauseMenuPosition + QuitOffset, Color.White);

            }

            spriteBatch.End();

        }

    }
}
