/*
 * Keeps a list of menu entries that subclasses fill through MenuEntries, and turns the frame's
 * InputManager actions into moving the selection, selecting and cancelling. HandleInput moves the
 * index and then calls OnSelectMove, OnSelectEntry or OnCancel, which subclasses may override. By
 * default selecting calls the entry's own OnSelectEntry, and cancelling exits the screen. Update
 * and Draw pass each entry a flag that is true only for the selected entry while the screen is
 * active.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using com.dreamwagon.axe;

namespace mayhem
{
    /// <summary>
    /// A screen holding a list of menu entries. The cursor actions move the selection, wrapping at
    /// both ends; Ok selects the entry and Back cancels, which closes the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        private List<MenuEntry> menuEntries = new List<MenuEntry>();
        protected int selectedEntry = 0;
        /// <summary>Shift added to the screen's background and entries when they are drawn.</summary>
        public Vector2 offset = Vector2.Zero;

        protected List<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public override void HandleInput()
        {
            // Up and Left both step backwards, so vertical and horizontal menus behave alike. Up
            // and Down pressed in the same frame step back and then forward.
            if (InputManager.IsActionTriggered(InputManager.Action.CursorUp) || InputManager.IsActionTriggered(InputManager.Action.CursorLeft))
            {
                AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
                // The index wraps to the end. With three entries, index 0 becomes 2.
                selectedEntry = selectedEntry > 0 ? selectedEntry - 1 : menuEntries.Count - 1;
                OnSelectMove(selectedEntry);
            }

            if (InputManager.IsActionTriggered(InputManager.Action.CursorDown) || InputManager.IsActionTriggered(InputManager.Action.CursorRight))
            {
                AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
                // The index wraps to the start. With three entries, index 2 becomes 0.
                selectedEntry = selectedEntry < menuEntries.Count - 1 ? selectedEntry + 1 : 0;
                OnSelectMove(selectedEntry);
            }

            // Ok is checked first, so a Back pressed in the same frame is ignored.
            if (InputManager.IsActionTriggered(InputManager.Action.Ok))
            {
                OnSelectEntry(selectedEntry);
            }
            else if (InputManager.IsActionTriggered(InputManager.Action.Back))
            {
                OnCancel();
            }
        }

        protected virtual void OnSelectEntry(int entryIndex)
        {
            menuEntries[entryIndex].OnSelectEntry();
        }

        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>Called after the selection moves to the given entry.</summary>
        protected virtual void OnSelectMove(int entryIndex)
        {
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // An entry under another screen, or on an inactive screen, is told it is not
                // selected even when its index matches.
                menuEntries[i].Update(this, IsActive && i == selectedEntry, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // One Begin and End surround every entry's Draw, so the entries draw inside this
            // batch.
            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].Draw(this, IsActive && i == selectedEntry, gameTime);
            }
            spriteBatch.End();
        }
    }
}
