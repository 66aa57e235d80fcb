/*
 * Draws an on-screen health bar centred horizontally on a given screen point. A black background
 * fills the full width. A coloured bar drawn over it shrinks with health and turns from green to
 * yellow to red as health falls.
 */
using com.dreamwagon.axe.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine;

namespace mayhem
{
    public class HealthBar
    {
        public int lifeBarHeight = 16;

        public int lifeBarWidth = 100;

        public Rectangle lifeSourceRectangle;

        public Rectangle lifeSourceBGRectangle;

        private Vector2 offset = new Vector2();

        private Color HealthBarColor = Color.Green;

        // Default constructor
        public HealthBar() : this(100, -20)
        {
            
        }

        public HealthBar(int lifeBarWidth, int offsetY)
        {
            // Integer division centres the bar: width 100 gives an X offset of -50.
            offset.X = -lifeBarWidth / 2;
            offset.Y = offsetY;
            // lifeBarHeight has already been set to 16 by its field initializer, so both
            // rectangles get that height.
            this.lifeBarWidth = lifeBarWidth;

            lifeSourceRectangle = new Rectangle(0, 0, lifeBarWidth, lifeBarHeight);

            lifeSourceBGRectangle = new Rectangle(0, 0, lifeBarWidth, lifeBarHeight);
        }

        public void Draw(SpriteBatch spriteBatch, int health, int maxHealth, Vector2 position)
        {
            int x = (int)(position.X + offset.X);
            // The width scales by health over maxHealth, so maxHealth must be positive. A fraction
            // between 0 and 1 rounds up to 1 so any remaining health still shows: width 100 with
            // health 1 of 200 gives 0.5, which becomes 1.
            float targetWidth = (float)lifeBarWidth * health / maxHealth;
            targetWidth = (int)(targetWidth < 1 && targetWidth > 0 ? 1 : targetWidth);

            lifeSourceRectangle.X = x;
            lifeSourceRectangle.Y = (int)(position.Y + offset.Y);
            lifeSourceRectangle.Width = (int)targetWidth;
            lifeSourceBGRectangle.X = x;
            lifeSourceBGRectangle.Y = lifeSourceRectangle.Y;

            // With maxHealth 100 the thresholds are 40 and 23. Health 30 is yellow, 23 or less is
            // red, and 40 or more is green.
            int targetYellow = (int)(maxHealth * .40);
            int targetRed = (int)(maxHealth * .23);

            if (health < targetYellow && health > targetRed)
            {
                HealthBarColor = Color.Yellow;
            }
            else if (health <= targetRed)
            {
                HealthBarColor = Color.Red;
            }
            else
            {
                HealthBarColor = Color.Green;
            }

            spriteBatch.Draw(AssetLibrary.BlackSquare, lifeSourceBGRectangle, Color.White);
            spriteBatch.Draw(AssetLibrary.Square, lifeSourceRectangle, HealthBarColor);
        }
    }
}
