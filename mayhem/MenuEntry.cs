using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using TechCraftEngine.WorldEngine;
using TechCraftEngine;
using com.dreamwagon.axe;

namespace mayhem
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display
    /// menu entries in different ways. This also provides an event that will be
    /// raised when the menu entry is selected.
    /// </summary>
    internal class MenuEntry
    {
        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        string text;
        public string Text{get{return text;}set{text = value;}}
        protected SpriteFont spriteFont;
        public SpriteFont Font{get{return spriteFont;}set{spriteFont = value;}}
        
        /// <summary>
        /// Gets or sets the position at which to draw this menu entry.
        /// </summary>
        Vector2 position;
        public Vector2 Position {get { return position; } set { position = value; }
        }

        /// <summary>
        /// Gets or sets the description of this menu entry.
        /// </summary>
        string description;
        public string Description{get { return description; }set { description = value; }}

        /// <summary>
        /// Gets or sets the texture of this menu entry.
        /// </summary>
        Texture2D texture;
        public Texture2D Texture { get { return texture; } set { texture = value; } }

        /// <summary>
        /// Gets or sets the texture of this menu entry when highlighted.
        /// </summary>
        Texture2D selectedTexture;
        public Texture2D SelectedTexture { get { return selectedTexture; } set { selectedTexture = value; } }

        /// <summary>
        /// Gets or sets the color of the text when an option is highlighted.
        /// </summary>
        protected Color selectedTextColor = new Color(255, 255, 255);
        public Color SelectedTextColor { get { return selectedTextColor; } set { selectedTextColor = value; } }

        /// <summary>
        /// Gets or sets the color of this menu entry's sprite when it is highlighted.
        /// </summary>
        protected Color selectedColor = new Color(255, 255, 255, 225);

        /// <summary>
        /// Gets or sets the alpha of this menu entry's selected text.
        /// </summary>
        protected byte alphaSelect = 225;
        protected int alphaCount = 0;
        protected bool alphaCycle = true;

        /// <summary>
        /// Index of this entry within its menu.
        /// </summary>
        protected int index;

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<MenuEntrySelectedEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {
            if (Selected != null)
                Selected(this, new MenuEntrySelectedEventArgs(index));
        }


        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text, int index)
        {
            this.text = text;
            this.index = index;
        }


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // The pulse advances once per Draw call, so its speed follows the frame rate rather
            // than game time.
            alphaCount++;

            // The alpha steps only every third frame, slowing the pulse to a third of the frame
            // rate.
            if (alphaCount % 3 == 0)
            {
                if (alphaCycle)
                {
                    // alphaSelect is a byte; stepping down from 225 by 10 gives 215, 205 ... 45,
                    // which stops the fall before it can wrap below zero.
                    alphaSelect -= 10;
                    if (alphaSelect < 50)
                        alphaCycle = false;
                }
                else
                {                    
                    // Rising from 45 by 10 reaches 225 and then 235, which flips the direction
                    // before the next step could pass 255 and wrap.
                    alphaSelect += 10;
                    if (alphaSelect > 225)
                        alphaCycle = true;
                }
                // Keeps the counter bounded; resetting to 0 keeps the every-third-frame rhythm
                // because 0 is a multiple of 3.
                if (alphaCount > 9999)
                    alphaCount = 0;
            }

            // get the target color depending on whether the
            // entry is selected
            selectedTextColor.A = alphaSelect;
            // Only the selected entry uses the pulsing alpha; unselected text colour comes from
            // Fonts.TitleColor.
            Color color = isSelected ? selectedTextColor : Fonts.TitleColor;

            // Draw text, centered on the middle of each line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            if (spriteFont != null && !string.IsNullOrEmpty(this.text))
            {
                Vector2 textSize = spriteFont.MeasureString(this.text);

                // The selected entry is drawn slightly larger (scale 1.02) with a teal outline, a
                // white base and the pulsing colour on top.
                if (isSelected)
                {
                    Fonts.DrawTextOutline(spriteBatch, spriteFont, this.text, this.position + screen.offset, Color.Teal, 1.02f, 2f);
                                       
                    // The opaque white pass sits under the translucent pulsing pass, so the text
                    // stays readable while its alpha is low.
                    spriteBatch.DrawString(spriteFont, this.text, this.position + screen.offset, Color.White, 0, Vector2.Zero, 1.02f, SpriteEffects.None, 1f);
                    spriteBatch.DrawString(spriteFont, this.text, this.position + screen.offset, color, 0, Vector2.Zero, 1.02f, SpriteEffects.None, 1f);
                }
                else
                {
                    Fonts.DrawTextOutline(spriteBatch, spriteFont, this.text, this.position + screen.offset, Color.LightBlue);                 
                    spriteBatch.DrawString(spriteFont, this.text, this.position + screen.offset, Color.Gray);
                }
            }
        }

        /// <summary>
        /// Font must be set before this is called; Draw skips a null font, but this reads
        /// Font.LineSpacing directly.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return Font.LineSpacing;
        }
    }
    class ProfileData
    {
    }
}
