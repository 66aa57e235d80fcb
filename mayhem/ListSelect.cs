/*
 * Draws a scrolling menu list as a panel of displayCount rows, each 55 pixels tall, with the item
 * names and subtexts drawn over a background and a highlight bar. index is both the item in the
 * top row and the selected item, and NextItem moves it and plays a menu sound. Draw needs
 * LoadContent to have run first. It also needs Items to have been assigned, because only that
 * setter sizes the clip and highlight rectangles through Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using com.dreamwagon.axe;

namespace mayhem
{
    public class ListSelect : Drawable
    {

        public const int LIST_ITEM_HEIGHT = 55;
        private int width = 300;
        private Vector2 textOffset = new Vector2(7, 5);
        private Vector2 subTextOffset = new Vector2(22, 28);
        private Texture2D selectedOver;
        private Rectangle selectedOverSource;
        private Rectangle clipRectangle;
        /// <summary>
        /// Scissor testing lets Draw clip the rows to clipRectangle.
        /// </summary>
        private RasterizerState _rasterizerState = new RasterizerState() { ScissorTestEnable = true };

        /// <summary>
        /// The top visible row always shows items[index], and that row is drawn white as the
        /// current choice.
        /// </summary>
        private int index = 0;
        private int displayCount = 5;
        /// <summary>
        /// Row offsets from position, one per visible row: row i sits at y = i * 55, so row 3 is at
        /// 165.
        /// </summary>
        private Vector2[] itemPositions = null;

        private Vector2 position = Vector2.Zero;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        private List<ListItem> items = new List<ListItem>();
        public List<ListItem> Items
        {
            get { return items; }
            // Resetting an out-of-range index to 0 keeps CurrentItem and Draw pointing inside the
            // new list.
            set { items = value; if (index >= items.Count) index = 0; Refresh(); }
        }

        public ListSelect() 
        {
            initListPositions();
        }

        public ListSelect(int width, Vector2 position)
        {
            this.width = width;
            this.position = position;
            initListPositions();
        }

        public ListSelect(int displayCount, int width, Vector2 position)
        {
            this.width = width;
            this.position = position;
            this.displayCount = displayCount;
            initListPositions();
        }

        public ListSelect(int displayCount)
        {

            this.displayCount = displayCount;
            initListPositions();
        }

        public void initListPositions()
        {
            itemPositions = new Vector2[displayCount];
            for (int i = 0; i < displayCount; i++)
            {
                itemPositions[i] = new Vector2(0, i * LIST_ITEM_HEIGHT);
            }
        }

        private void Refresh()
        {
            // With the default 5 rows and width 300, the clip area is 300 by 275 and the highlight
            // bar covers 300 by 55, which is the top row.
            clipRectangle = new Rectangle(0, 0, width, LIST_ITEM_HEIGHT * displayCount);
            selectedOverSource = new Rectangle(0, 0, width, LIST_ITEM_HEIGHT);
        }

        public ListItem CurrentItem()
        {
            // An empty list has no current item.
            if (items.Count < 1)
                return null;

            return items.ElementAt(Math.Abs(index));
        }

        public void NextItem(TransitionDirection direction)
        {
            // Up moves toward the end of the list and down moves back toward 0. At either end
            // index stays put and no sound plays.
            if (direction == TransitionDirection.Up)
            {
                if (index < items.Count - 1)
                {
                    index++;
                    AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
                }
            }
            else
            {
                if (index > 0)
                {
                    index--;
                    AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
                }
            }
        }

        public void LoadContent(ContentManager content)
        {
            // Draw uses this texture as the highlight bar.
            selectedOver = content.Load<Texture2D>("UI\\Menu\\selectedOver");
        }

        public void Update(GameTime gameTime)
        {

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            // Immediate mode sends each sprite as it is drawn, so the scissor rectangle set
            // further down affects the sprites drawn after it.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, _rasterizerState);
            // The rectangles follow position every frame, so changing Position moves the whole
            // panel.
            clipRectangle.X = (int)position.X;
            clipRectangle.Y = (int)position.Y;
            selectedOverSource.X = (int)position.X;
            selectedOverSource.Y = (int)position.Y;

            spriteBatch.Draw(ScreenManager.screenBG, clipRectangle, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
            // The old scissor rectangle is saved here and restored at the end, so later drawing is
            // not clipped to the list.
            Rectangle savedScissorRectangle = spriteBatch.GraphicsDevice.ScissorRectangle;
            spriteBatch.GraphicsDevice.ScissorRectangle = clipRectangle;

            spriteBatch.Draw(selectedOver, selectedOverSource, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);


            for (int i = 0; i < displayCount; i++)
            {
                // Maps visible row i to an item. For example, with index 2, row 1 shows items[3].
                // Rows past the end of the list stay blank.
                int j = i + index;
                if (j < items.Count)
                {
                    Color color = i == 0 ? Color.White : Color.Gray;
                    // The light-blue outline is drawn first and the plain text over it, here and
                    // for the subtext.
                    Fonts.DrawTextOutline(spriteBatch, Fonts.Orion18, items[j].Name, position + itemPositions[i] + textOffset, Color.LightBlue, 1.0f, 1.0f);
                    spriteBatch.DrawString(Fonts.Orion18, items[j].Name, position + itemPositions[i] + textOffset, color);
                    Fonts.DrawTextOutline(spriteBatch, Fonts.Orion18, items[j].SubText, position + itemPositions[i] + subTextOffset, Color.LightBlue, 1.0f, 1.0f);
                    spriteBatch.DrawString(Fonts.Orion18, items[j].SubText, position + itemPositions[i] + subTextOffset, color);
                }
            }
            spriteBatch.GraphicsDevice.ScissorRectangle = savedScissorRectangle;
            spriteBatch.End();
        }
    }
}
