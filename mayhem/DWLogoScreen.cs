/*
 * Plays a timed logo intro: Update advances four tweens and copies the two sky tweens into the
 * clouds' X positions, and Draw clears to black and renders sky, two clouds, a black background
 * and the logo around the screen center. LoadContent must run before Draw, since textures and
 * origins are only set there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using com.dreamwagon.axe;

namespace mayhem
{
    class DWLogoScreen : Drawable
    {
        /// <summary>
        /// One second in debug mode, five otherwise; only the two sky tweens use it, so IsComplete
        /// follows it.
        /// </summary>
        static float duration = AvatarMayhemGame.DEBUG_MODE ? 1f : 5.0f;
        private Texture2D sky;
        private Vector2 skyOrigin;
        private Vector2 cloudsLeftPosition = new Vector2(440, 320);
        private Texture2D clouds;
        private Vector2 cloudsOrigin;
        private Vector2 cloudsRightPosition = new Vector2(840, 320);
        private Tween skyMoveLeftTween = new Tween(440, 740, DWLogoScreen.duration);
        private Tween skyMoveRightTween = new Tween(840, 540, DWLogoScreen.duration);
        private Texture2D logo;
        private Vector2 logoOrigin;
        /// <summary>
        /// The logo and background tweens take fixed lengths of 1 and 5 in the third argument,
        /// where the sky tweens take duration, so in debug mode the screen can report complete
        /// before the background scale ends.
        /// </summary>
        private Tween logoScaleTween = new Tween(0.4f, 1, 1, new Function(Function.TinyBounce));
        private Texture2D background;
        private Vector2 backgroundOrigin;
        private Tween backgroundScaleTween = new Tween(1f, 1.3f, 5);

        public bool IsComplete()
        {
            // Only the left sky tween is checked; the right one shares its duration.
            return skyMoveLeftTween.IsComplete();
        }

        public void LoadContent(ContentManager content)
        {

            logo = content.Load<Texture2D>("DWLogo\\Logo");
            // Integer division centers the origin, rounding down for odd sizes (a 101-pixel width
            // gives 50), so each draw centers on its position and scales around it.
            logoOrigin = new Vector2(logo.Width / 2, logo.Height / 2);

            clouds = content.Load<Texture2D>("DWLogo\\Clouds");
            cloudsOrigin = new Vector2(clouds.Width / 2, clouds.Height / 2);

            sky = content.Load<Texture2D>("DWLogo\\Sky");
            skyOrigin = new Vector2(sky.Width / 2, sky.Height / 2);

            background = content.Load<Texture2D>("DWLogo\\Black");
            backgroundOrigin = new Vector2(background.Width / 2, background.Height / 2);
        }

        public void Update(GameTime gameTime)
        {
            skyMoveLeftTween.Update(gameTime);
            skyMoveRightTween.Update(gameTime);
            logoScaleTween.Update(gameTime);
            backgroundScaleTween.Update(gameTime);

            cloudsLeftPosition.X = skyMoveLeftTween.Value;
            cloudsRightPosition.X = skyMoveRightTween.Value;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            AvatarMayhemGame.getInstance().GraphicsDevice.Clear(Color.Black);
            // Default Begin draws in call order, so later sprites cover earlier ones and the logo
            // ends on top; the layer depth of 1 has no effect here.
            spriteBatch.Begin();

            spriteBatch.Draw(sky, GameProperties.ScreenCenterPoint, null, Color.White, 0, skyOrigin, backgroundScaleTween.Value, SpriteEffects.None, 1);
            spriteBatch.Draw(clouds, cloudsLeftPosition, null, Color.White, 0, cloudsOrigin, backgroundScaleTween.Value, SpriteEffects.None, 1);
            spriteBatch.Draw(clouds, cloudsRightPosition, null, Color.White, 0, cloudsOrigin, backgroundScaleTween.Value, SpriteEffects.None, 1);
            spriteBatch.Draw(background, GameProperties.ScreenCenterPoint, null, Color.White, 0, backgroundOrigin, backgroundScaleTween.Value, SpriteEffects.None, 1);

            spriteBatch.Draw(logo, GameProperties.ScreenCenterPoint, null, Color.White, 0, logoOrigin, logoScaleTween.Value, SpriteEffects.None, 1);
            spriteBatch.End();

        }
    }
}
