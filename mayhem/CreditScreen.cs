/*
 * Popup screen that shows credit and version text over a darkened background, with a pulsing Ok
 * button. Ok, Back or the left trigger closes it. Each frame, Draw advances a tween and restarts
 * it once it completes, so the button and its label keep scaling. Every string is drawn twice: a
 * black outline first, then white text on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using com.dreamwagon.axe;

namespace mayhem
{
    internal class CreditScreen : GameScreen
    {
        private Texture2D background;
        /// <summary>
        /// The \n breaks make DrawString render each part on its own line, going downward from
        /// mainPos.
        /// </summary>
        public static string creditsMain = " Alex Sample       - Game Programming & Design \n Sam Example       - Axe Game Engine \n    Follow us!       twitter.com/examplestudio \n\n";
        public static string creditsMusic = " Music: 'Bruises', 'Drive', 'Gravity' by Sample Sound Studio\n";
        public static string creditsSpecial = " Special Thanks - techcraft engine team - techcraft.codeplex.com";
        public static string gameVersion = "  Avatar Mayhem Version: 1.3.1";
        /// <summary>
        /// Screen-pixel top-left corners for each text block. Each block starts below the block
        /// before it.
        /// </summary>
        public static Vector2 mainPos = new Vector2(200, 270);
        public static Vector2 musicPos = new Vector2(200, 410);
        public static Vector2 specialPos = new Vector2(200, 470);
        public static Vector2 versionPos = new Vector2(200, 530);
        private Vector2 aBtnPosition = new Vector2(500, 590);
        private Vector2 okTxtPosition = new Vector2(570, 580);
        /// <summary>
        /// Its Value is used as the draw scale of both the A button sprite and the Ok label.
        /// </summary>
        private Tween aButtonTween = new Tween(1.0f, 1.1f, 1.2f, new Function(Function.PingPong));

        public CreditScreen()
        {
            IsPopup = true;
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            // Loads through the game's shared ContentManager, so the texture stays owned by that
            // manager.
            background = content.Load<Texture2D>("UI\\darkness");
        }

        public override void HandleInput()
        {
            if (InputManager.IsActionTriggered(InputManager.Action.Ok) ||
                InputManager.IsActionTriggered(InputManager.Action.Back) ||
                InputManager.IsGamePadLeftTriggerTriggered())
            {
                // The constructor never sets TransitionOffTime, so it stays zero. ExitScreen
                // therefore removes this screen at once instead of fading it out.
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Animate this button!
            aButtonTween.Update(gameTime);
            // Restarting on completion makes the pulse loop for as long as the screen is drawn.
            if (aButtonTween.IsComplete())
            {
                aButtonTween.Reset();
            }

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // This clears the entire back buffer, so anything drawn earlier in the frame is wiped
            // before the credits appear.
            spriteBatch.GraphicsDevice.Clear(Color.Black);

            // Immediate mode draws sprites in call order, so each white string lands on top of the
            // outline drawn just before it. NonPremultiplied matches the straight-alpha tint used
            // for the background.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            // The texture is stretched 256 times from the top-left corner. Its 0.85 alpha lets a
            // little of the black clear show through.
            spriteBatch.Draw(background, Vector2.Zero, null, new Color(1.0f, 1.0f, 1.0f, 0.85f), 0.0f, Vector2.Zero,
                256.0f, SpriteEffects.None, 0);
            Fonts.DrawTextOutline(spriteBatch, Fonts.Orion24, creditsMain, mainPos,
                Color.Black, 1.0f, 4.0f);
            spriteBatch.DrawString(Fonts.Orion24, creditsMain, mainPos, Color.White);
            Fonts.DrawTextOutline(spriteBatch, Fonts.Orion24, creditsMusic, musicPos,
                Color.Black, 1.0f, 4.0f);
            spriteBatch.DrawString(Fonts.Orion24, creditsMusic, musicPos, Color.White);
            Fonts.DrawTextOutline(spriteBatch, Fonts.Orion24, creditsSpecial, specialPos,
                Color.Black, 1.0f, 4.0f);
            spriteBatch.DrawString(Fonts.Orion24, creditsSpecial, specialPos, Color.White);
            Fonts.DrawTextOutline(spriteBatch, Fonts.Orion18, gameVersion, versionPos,
                Color.Black, 1.0f, 4.0f);
            spriteBatch.DrawString(Fonts.Orion18, gameVersion, versionPos, Color.White);
            spriteBatch.Draw(MainMenuScreen.AButton, aBtnPosition, null, Color.White, 0.0f, Vector2.Zero,
                aButtonTween.Value, SpriteEffects.None, 1.0f);
            // The label's outline and fill both use the tween value as their scale, so the text
            // grows and shrinks together with the button sprite.
            Fonts.DrawTextOutline(spriteBatch, Fonts.Orion36, "Ok", okTxtPosition, Color.Black, aButtonTween.Value, 3.0f);
            spriteBatch.DrawString(Fonts.Orion36, "Ok", okTxtPosition, Color.White, 0.0f, Vector2.Zero, aButtonTween.Value,
                SpriteEffects.None, 1.0f);

            spriteBatch.End();
        }
    }
}
