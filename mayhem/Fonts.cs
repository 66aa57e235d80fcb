/*
 * Loads one font family at four sizes into static fields and draws text with SpriteBatch, either
 * as an outline or centred on a point. LoadContent must run first, since every field stays null
 * until then. The outline helpers draw only the outline colour, so the text's own fill has to be
 * drawn over it afterwards. The centred helpers use half the measured string as the origin, which
 * makes the given point the text's middle. Every call goes through the caller's sprite batch, so
 * it must fall between that batch's Begin and End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    /// <summary>
    /// The game's fonts at four sizes, and helpers that draw text with an outline or centred on a
    /// point.
    /// </summary>
    public static class Fonts
    {
        public static SpriteFont Orion18;
        public static SpriteFont Orion24;
        public static SpriteFont Orion36;
        public static SpriteFont Orion72;
        public static Color TitleColor = Color.White;

        /// <summary>
        /// The eight neighbours of the origin, diagonals included. Multiplied by thickness 2 they
        /// give offsets such as (-2,-2) and (2,0).
        /// </summary>
        private static readonly Vector2[] outlineDirections =
        {
            new Vector2(-1, -1), new Vector2(0, -1), new Vector2(1, -1), new Vector2(-1, 0),
            new Vector2(1, 0), new Vector2(-1, 1), new Vector2(0, 1), new Vector2(1, 1)
        };

        public static void LoadContent(ContentManager content)
        {
            Orion18 = content.Load<SpriteFont>("Fonts/Orion18");
            Orion24 = content.Load<SpriteFont>("Fonts/Orion24");
            Orion36 = content.Load<SpriteFont>("Fonts/Orion36");
            Orion72 = content.Load<SpriteFont>("Fonts/Orion72");
        }

        /// <summary>Draws the text in the outline colour, moved by thickness pixels in eight directions.</summary>
        public static void DrawTextOutline(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color outline, float scale, float thickness)
        {
            DrawOutline(spriteBatch, font, text, position, Vector2.Zero, outline, scale, thickness);
        }

        public static void DrawTextOutline(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color outline)
        {
            // Scale 1 and a one-pixel outline.
            DrawTextOutline(spriteBatch, font, text, position, outline, 1f, 1f);
        }

        public static void DrawCenteredTextOutline(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 centre, Color outline, float scale, float thickness)
        {
            // All eight copies share this origin, so the outline stays around the centred text. A
            // string measuring 100×20 gets origin (50,10).
            DrawOutline(spriteBatch, font, text, centre, font.MeasureString(text) / 2, outline, scale, thickness);
        }

        public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 centre, Color color)
        {
            DrawCenteredText(spriteBatch, font, text, centre, color, 1f);
        }

        public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 centre, Color color, float scale)
        {
            // Scale works about the origin, so scaled text keeps its middle on centre.
            spriteBatch.DrawString(font, text, centre, color, 0f, font.MeasureString(text) / 2, scale, SpriteEffects.None, 1f);
        }

        private static void DrawOutline(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Vector2 origin, Color outline, float scale, float thickness)
        {
            foreach (Vector2 direction in outlineDirections)
            {
                // The offset is direction times thickness in screen pixels and is not multiplied
                // by scale, so a large scale still gets an outline only thickness pixels wide.
                spriteBatch.DrawString(font, text, position + direction * thickness, outline, 0f, origin, scale, SpriteEffects.None, 1f);
            }
        }
    }
}
