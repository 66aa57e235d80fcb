/*
 * While the game runs as a trial, draws a fading two-phrase banner near the bottom-left of the
 * title-safe area and opens the marketplace when the controlling player pulls the left trigger.
 * Update advances a millisecond counter and an alpha tween. Each time the counter passes the
 * delay, it restarts the tween and moves to the next phrase. Draw reads that phrase and the
 * tween's value. Outside trial mode both methods do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.GamerServices;
using com.dreamwagon.axe;

namespace mayhem
{
    public class DemoModeComponent : DrawableGameComponent
    {
        /// <summary>
        /// 20 pixels right of the title-safe left edge and 22 above its bottom edge.
        /// </summary>
        Vector2 DemoTextPos = new Vector2(GameProperties.TitleSafeRect.Left + 20, GameProperties.TitleSafeRect.Bottom - 22);
        string[] demoModePhrases = { "Left trigger to buy", "Demo mode" };
        int currentPhraseIndex;

        Tween demoTextTween = new Tween(0, 255, 1f);

        float timeCounter = 0f;
        /// <summary>
        /// Milliseconds each phrase stays up before the next one replaces it.
        /// </summary>
        float textDelay = 4000;

        public DemoModeComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
        }

        public override void Update(GameTime gameTime)
        {
            if (Guide.IsTrialMode)
            {
                // Milliseconds is the whole-millisecond part of the frame time, so a 16.67 ms
                // frame adds 16. The 4000 ms delay is then passed after 251 such frames, about
                // 4.18 s.
                timeCounter += gameTime.ElapsedGameTime.Milliseconds;
                demoTextTween.Update(gameTime);

                if (timeCounter > textDelay)
                {
                    timeCounter = 0;
                    // Restarting the tween brings the new phrase in again from its starting alpha
                    // of 0.
                    demoTextTween.Reset();
                   
                    currentPhraseIndex++;
                    // Wraps the index past the last phrase, so the two phrases alternate 0, 1, 0.
                    if (currentPhraseIndex > demoModePhrases.Length - 1)
                    {
                        currentPhraseIndex = 0;
                    }

                }

                // Any exception from the input or guide calls is written to the console and
                // swallowed, so the frame carries on.
                try
                {
                    if (InputManager.IsGamePadLeftTriggerTriggered())
                    {
                        // The marketplace is only requested while the guide is not already on
                        // screen.
                        if (!Guide.IsVisible)
                        {
                            if (InputManager.controllingPlayer.CanBuyGame())
                            {
                                Guide.ShowMarketplace(InputManager.controllingPlayer);
                            }
                        }
                    }
               }
               catch(Exception ex)
               { System.Console.WriteLine("after guide is trial mode" + ex.Message); }
               
            }
        }//update

        public override void Draw(GameTime gameTime)
        {
            if (Guide.IsTrialMode)
            {
                SpriteBatch spriteBatch = new SpriteBatch(GraphicsDevice);
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                {
                    // The black outline is drawn first and the white text goes on top at the same
                    // position, scale 0.3 and alpha, so both fade together.
                    Fonts.DrawTextOutline(spriteBatch, Fonts.Orion72, demoModePhrases[currentPhraseIndex], DemoTextPos, new Color(0, 0, 0, (int)demoTextTween.Value), 0.3f, 3f);
                    spriteBatch.DrawString(Fonts.Orion72, demoModePhrases[currentPhraseIndex], DemoTextPos, new Color(255, 255, 255, (int)demoTextTween.Value), 0, Vector2.Zero, 0.3f, SpriteEffects.None, 0);
                }
                spriteBatch.End();
            }//end if trial
        }//draw
    }//end class
}//end namespace
