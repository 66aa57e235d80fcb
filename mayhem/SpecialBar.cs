/*
 * Draws a secondary bar the same way as the health bar. A full-width black background sits under a
 * coloured bar that scales with the ratio of value to maximum. The colour rule differs: the bar is
 * red only strictly below the lower threshold and yellow otherwise.
 */
using com.dreamwagon.axe.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine;

namespace mayhem
{
    public class SpecialBar
    {
        public int barHeight = 16;

        public int barWidth = 100;

        public Rectangle sourceRectangle;

        public Rectangle sourceBGRectangle;

        private Vector2 offset = new Vector2();

        private Color HealthBarColor = Color.Green;

        // Default constructor
        public SpecialBar() : this(100, -20)
        {
            
        }

        public SpecialBar(int lifeBarWidth, int offsetY)
        {
            // Width 100 gives an X offset of -50, which centres the bar on the given position.
            offset.X = -lifeBarWidth / 2;
            offset.Y = offsetY;
            barWidth = lifeBarWidth;

            sourceRectangle = new Rectangle(0, 0, lifeBarWidth, barHeight);

            sourceBGRectangle = new Rectangle(0, 0, lifeBarWidth, barHeight);
        }

        public void Draw(SpriteBatch spriteBatch, int health, int maxHealth, Vector2 position)
        {
            int x = (int)(position.X + offset.X);
            // The maximum must be positive. Fractions between 0 and 1 become 1 pixel so a small
            // nonzero value stays visible.
            float targetWidth = (float)barWidth * health / maxHealth;
            targetWidth = (int)(targetWidth < 1 && targetWidth > 0 ? 1 : targetWidth);

            sourceRectangle.X = x;
            sourceRectangle.Y = (int)(position.Y + offset.Y);
            sourceRectangle.Width = (int)targetWidth;
            sourceBGRectangle.X = x;
            sourceBGRectangle.Y = sourceRectangle.Y;

            int targetYellow = (int)(maxHealth * .40);
            int targetRed = (int)(maxHealth * .23);

            // With maximum 100 the thresholds are 40 and 23. A value of 10 draws red, while 23, 30
            // and 80 all draw yellow.
            if (health < targetYellow && health > targetRed)
            {
                HealthBarColor = Color.Yellow;
            }
            else if (health < targetRed)
            {
                HealthBarColor = Color.Red;
            }
            else
            {
                HealthBarColor = Color.Yellow;
            }

            spriteBatch.Draw(AssetLibrary.BlackSquare, sourceBGRectangle, Color.White);
            spriteBatch.Draw(AssetLibrary.Square, sourceRectangle, HealthBarColor);
        }
    }
}
