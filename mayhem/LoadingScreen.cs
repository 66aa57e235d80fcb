/*
 * Loading screen that animates a cycling "Loading" label and a gently pulsing status message, and
 * falls back to the main menu if it stays up too long. Update drives three clocks: a static
 * ping-pong scale tween, a 700 ms counter that steps through the dot strings, and a total timer
 * checked against the loading timeout. Draw renders both texts as black outlines under white fill.
 * It reads the message from a relay that must be assigned before the first Draw.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TechCraftEngine;
using Microsoft.Xna.Framework.GamerServices;
using com.dreamwagon.axe;

namespace mayhem
{
    class LoadingScreen : MenuScreen
    {
        /// <summary>
        /// Static, so every loading screen instance shares and advances the same pulse between
        /// scale 1.0 and 1.05.
        /// </summary>
        public static Tween scaleTween = new Tween(1.0f, 1.05f, 0.8f, new Function(Function.PingPong));
        public Vector2 loadingPosition = new Vector2(430, 290);
        public Vector2 messagePosition = new Vector2(490, 450);
        /// <summary>
        /// Not assigned in this class; Draw reads its Message every frame.
        /// </summary>
        public MessageRelay messageRelay;

        public string[] Loading = { "Loading.", "Loading..", "Loading...", "Loading...." };
        int loadCounter = 0;
        float loadElapsed = 0.0f;
        public float loadingTimer = 0.0f;

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            loadElapsed += gameTime.ElapsedGameTime.Milliseconds;
            loadingTimer += gameTime.ElapsedGameTime.Milliseconds;
            LoadingScreen.scaleTween.Update(gameTime);

            // Resetting on completion keeps the pulse looping for as long as the screen updates.
            if (LoadingScreen.scaleTween.IsComplete())
            {
                LoadingScreen.scaleTween.Reset();
            }

            // With four strings and a step each time more than 700 ms has built up, one full cycle
            // of the dots takes about 2.8 s.
            if (loadElapsed > 700)
            {
                loadElapsed = 0.0f;
                loadCounter++;
                if (loadCounter > Loading.Length - 1)
                {
                    loadCounter = 0;
                }
            }


            if (loadingTimer > Constants.LOADING_TIMEOUT_MILLIS)//this is a safety if the game should lock up
            {
                // The timer restarts after pushing a main menu, so if this screen keeps updating,
                // another menu is pushed after each further timeout.
                loadingTimer = 0.0f;
                AvatarMayhemGame.getInstance().screenManager.AddScreen(new MainMenuScreen());
                // The Contains check keeps the screen manager from being registered as a game
                // component twice.
                if (!AvatarMayhemGame.getInstance().Components.Contains(AvatarMayhemGame.getInstance().screenManager))
                {
                    AvatarMayhemGame.getInstance().Components.Add(AvatarMayhemGame.getInstance().screenManager);
                }
            }
            
            // The screen's own timers advance before the base menu update runs.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
          
            Fonts.DrawTextOutline(spriteBatch, Fonts.Orion72, Loading[loadCounter], loadingPosition, Color.Black, 1.0f, 2.0f);
            spriteBatch.DrawString(Fonts.Orion72, Loading[loadCounter], loadingPosition, Color.White);
            
            Fonts.DrawTextOutline(spriteBatch, Fonts.Orion24, messageRelay.Message, messagePosition, Color.Black, LoadingScreen.scaleTween.Value, 1f);
            spriteBatch.DrawString(Fonts.Orion24, messageRelay.Message, messagePosition, Color.White, 0, Vector2.Zero, LoadingScreen.scaleTween.Value,SpriteEffects.None, 1);
            spriteBatch.End();
        }

        /// <summary>
        /// Selection and cancel are ignored, so input cannot close this screen.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex){}
        protected override void OnCancel(){}
    }
}
