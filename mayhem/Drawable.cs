using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    /// <summary>
    /// A part of a screen that loads, updates and draws itself with the screen's sprite batch.
    /// </summary>
    public interface Drawable
    {
        void LoadContent(ContentManager content);
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);
    }
}
