/*
 * Shows a menu with three entries (Create Game, Find Games and Back), each of which plays the menu
 * sound when selected. The constructor builds the entries with temporary positions and hooks up
 * their handlers. LoadContent then lines the entries up in a column left of the screen centre.
 * Create Game pushes one CreateGameScreen made in the constructor, while Find Games pushes a new
 * JoinGameScreen each time. Draw paints the background and then every entry, highlighting the
 * selected one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using com.dreamwagon.axe;

namespace mayhem
{
    class MultiPlayerSelectScreen : MenuScreen
    {
        MenuEntry createSessionEntry;
        MenuEntry joinSessionEntry;
        MenuEntry backEntry;
        /// <summary>
        /// The same instance is added to the screen manager every time Create Game is chosen.
        /// </summary>
        CreateGameScreen createGameScreen;

        public MultiPlayerSelectScreen()
        {
            // i++ gives the three entries 0, 1 and 2 in the order they are added.
            int i=0;
            createGameScreen = new CreateGameScreen(true);

            createSessionEntry = new MenuEntry("Create Game", i++);
            createSessionEntry.Font = Fonts.Orion36;
            // The positions set in the constructor are overwritten by LoadContent.
            createSessionEntry.Position = new Vector2(500, 0);
            createSessionEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(CreateSessionSelected);
            MenuEntries.Add(createSessionEntry);

            joinSessionEntry = new MenuEntry("Find Games", i++);
            joinSessionEntry.Font = Fonts.Orion36;
            joinSessionEntry.Position = new Vector2(500, 50);
            joinSessionEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(JoinSessionSelected);
            MenuEntries.Add(joinSessionEntry);

            backEntry = new MenuEntry("Back", i++);
            backEntry.Font = Fonts.Orion36;
            backEntry.Position = new Vector2(500, 50);
            backEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(BackSelected);
            MenuEntries.Add(backEntry);
        }
        public override void LoadContent()
        {
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // The cast drops any fraction of the centre X. For example, with a centre X of 640
                // every entry sits at x 440, and Create Game, Find Games and Back land at y 260,
                // 320 and 380.
                MenuEntries[i].Position = new Vector2((int)GameProperties.ScreenCenterPoint.X-200, 200 + 60 * (i + 1));
            }
        }

        public void CreateSessionSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuSelect);
            ScreenManager.AddScreen(createGameScreen);

        }
        public void JoinSessionSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuSelect);
            // Unlike Create Game, a fresh JoinGameScreen is made on every selection.
            ScreenManager.AddScreen(new JoinGameScreen());
        }
        public void BackSelected(object sender, EventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuSelect);	
            ExitScreen();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
           
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.Begin(); // begin drawing.

            // The background moves with the inherited offset. Its layer depth of 1 does not change
            // draw order, because Begin() with no arguments uses deferred sorting.
            sb.Draw(
                ScreenManager.screenBG,
                ScreenManager.screenBGPosition + offset,
                null,
                Color.White,
                0f,
                ScreenManager.screenBGOrigin,
                1f,
                SpriteEffects.None,
                1f);


            
            
            // Draw each menu entry in turn.
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];
                // An entry is highlighted only when it is the selected one and IsActive is true,
                // so no entry is highlighted while IsActive is false.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);

                
            }
            sb.End();

         

        }
    }
}
