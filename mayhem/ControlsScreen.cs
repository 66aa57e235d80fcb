/*
 * Shows the controls image as a popup screen without the game logo, and closes itself as soon as
 * Ok, Back or the gamepad left trigger fires. LoadContent loads nothing, because the image is read
 * from AssetLibrary when drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using com.dreamwagon.axe;

namespace mayhem
{
    class ControlsScreen : GameScreen
    {
        public ControlsScreen()
            : base()
        {
            DrawGameLogo = false;
            IsPopup = true;
        }
        public override void LoadContent()
        {
        }


        public override void HandleInput()
        {
            if (InputManager.IsActionTriggered(InputManager.Action.Ok) || InputManager.IsActionTriggered(InputManager.Action.Back) || InputManager.IsGamePadLeftTriggerTriggered())
            {
               
                ExitScreen();
            }

        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            // NonPremultiplied blending reads the image's alpha as straight alpha, and Immediate
            // mode sends each draw to the device as it is made.
            sb.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            sb.Draw(AssetLibrary.Controls, Vector2.Zero, Color.White);
			
            sb.End();


        }
    }
}
