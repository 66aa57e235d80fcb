/*
 * Provides the menu screen for the map options. It cycles the block texture pack and the
 * architecture builder, rerolls the world seed, toggles whether frags and destruction are scored,
 * and returns to the previous screen. Every handler writes straight to the AvatarMayhemGame
 * singleton, and the screen keeps only two cursor indices of its own. Update rebuilds each label
 * from the singleton's current values every frame, so a label always shows live state and not the
 * text it was built with. Draw paints the shared background and then each entry, highlighting the
 * selected one only while the screen is active.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using com.dreamwagon.axe;

namespace mayhem
{
    class MapOptionsScreen : MenuScreen
    {        
        /// <summary>
        /// Cursor indices into AssetLibrary's pack and builder arrays. The constructor seeds them
        /// from the current selection so that cycling continues from it.
        /// </summary>
        private int cubeSelected = 0;
        private int architectureSelected = 0;
        private MenuEntry seedEntry;
        private MenuEntry cubePackEntry;
        private MenuEntry architectureEntry;
        private MenuEntry countFragsEntry;
        private MenuEntry countDestructEntry;
        private MenuEntry backEntry;
        /// <summary>
        /// Trailing spaces pad the labels so that the values appended in Update start at roughly
        /// the same column.
        /// </summary>
        private string cubePackText = "Block Style:           ";
        private string architectureText = "Architecture:          ";
        private string seedText = "Seed:                     ";
        private string scoreFragsText = "Score Frags:           ";
        private string scoreDestructionText = "Score Destruction:   ";
        

        public MapOptionsScreen()
            : base()
        {
            int entryNum = 0;

            cubeSelected = AvatarMayhemGame.getInstance().cubeTexturePack.index;
            architectureSelected = AvatarMayhemGame.getInstance().architectureBuilder.index;

            // entryNum increments after each entry, so the entries are numbered 0 through 5 in the
            // order they are added.
            cubePackEntry = new MenuEntry(cubePackText, entryNum++);
            cubePackEntry.Font = Fonts.Orion24;
            cubePackEntry.Position = new Vector2(500, 0);
            cubePackEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(CubePackSelected);
            MenuEntries.Add(cubePackEntry);

            // This starting text and the 500,0 position are placeholders: Update replaces the text
            // each frame, and the loop below replaces the position.
            architectureEntry = new MenuEntry("Architecture: ", entryNum++);
            architectureEntry.Font = Fonts.Orion24;
            architectureEntry.Position = new Vector2(500, 0);
            architectureEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(ArchitectureSelected);
            MenuEntries.Add(architectureEntry);

            seedEntry = new MenuEntry("Seed: ", entryNum++);
            seedEntry.Font = Fonts.Orion24;
            seedEntry.Position = new Vector2(500, 0);
            seedEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(SeedSelected);
            MenuEntries.Add(seedEntry);

            countFragsEntry = new MenuEntry("Count Frags: ", entryNum++);
            countFragsEntry.Font = Fonts.Orion24;
            countFragsEntry.Position = new Vector2(500, 0);
            countFragsEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(ScoreFragsSelected);
            MenuEntries.Add(countFragsEntry);

            countDestructEntry = new MenuEntry("Score Destruction: ", entryNum++);
            countDestructEntry.Font = Fonts.Orion24;
            countDestructEntry.Position = new Vector2(500, 0);
            countDestructEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(ScoreDestructionSelected);
            MenuEntries.Add(countDestructEntry);

            backEntry = new MenuEntry("Ok, Done", entryNum++);
            backEntry.Font = Fonts.Orion24;
            backEntry.Position = new Vector2(500, 0);
            backEntry.Selected += new EventHandler<MenuEntrySelectedEventArgs>(BackSelected);
            MenuEntries.Add(backEntry);

            //set up positions
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Stacks the entries 40 pixels apart, starting at y = 270 for i = 0 and ending at
                // 470 for the sixth entry, "Ok, Done", all 200 pixels left of screen centre.
                MenuEntries[i].Position = new Vector2((int)GameProperties.ScreenCenterPoint.X - 200, 230 + (40) * (i + 1));
            }
        }

        public void SeedSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            // The new seed appears on the next Update through WorldGenSeed. This handler does not
            // touch the label itself.
            AvatarMayhemGame.getInstance().randomSeed();
            AudioManager.Play(AvatarMayhemAudio.MenuMove,AvatarMayhemAudio.Menu);
        }

        public void CubePackSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            cubeSelected++;
            // Wraps to the first pack after the last. With three packs, index 2 goes to 3, which
            // exceeds 2, so it resets to 0.
            if (cubeSelected > AssetLibrary.cubeTexturePacks.Length - 1)
            {
                cubeSelected = 0;
            }
            AvatarMayhemGame.getInstance().cubeTexturePack = AssetLibrary.cubeTexturePacks[cubeSelected];
        }

        public void ArchitectureSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            architectureSelected++;
            if (architectureSelected > AssetLibrary.architectureBuilders.Length - 1)
            {
                architectureSelected = 0;
            }
            // Assigns the chosen builder to the game singleton, so the choice holds after this
            // screen closes.
            AvatarMayhemGame.getInstance().architectureBuilder = AssetLibrary.architectureBuilders[architectureSelected];
        }

        public void ScoreFragsSelected(object sender, EventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            // Flips the game-wide flag. The On/Off label follows on the next Update.
            AvatarMayhemGame.getInstance().ScoreFrags = !AvatarMayhemGame.getInstance().ScoreFrags;
        }

        public void ScoreDestructionSelected(object sender, EventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            AvatarMayhemGame.getInstance().ScoreDestruction = !AvatarMayhemGame.getInstance().ScoreDestruction;
        }

        public void BackSelected(object sender, EventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            ExitScreen();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Labels are rebuilt from game state every frame before base.Update runs, so selection
            // changes made elsewhere also show here.
            cubePackEntry.Text = cubePackText + AvatarMayhemGame.getInstance().cubeTexturePack.name;
            architectureEntry.Text = architectureText + AvatarMayhemGame.getInstance().architectureBuilder.name;
            seedEntry.Text = seedText + AvatarMayhemGame.getInstance().WorldGenSeed;
            countFragsEntry.Text = scoreFragsText + GameHelper.getOnOffStringForBool(AvatarMayhemGame.getInstance().ScoreFrags);
            countDestructEntry.Text = scoreDestructionText + GameHelper.getOnOffStringForBool(AvatarMayhemGame.getInstance().ScoreDestruction);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // All drawing happens between this Begin and End, so the background and the entries go
            // out in one sprite batch.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // start spritebatch
            spriteBatch.Begin();

            // Draw the background            
            spriteBatch.Draw(ScreenManager.screenBG, ScreenManager.screenBGPosition + offset,
                             null, Color.White, 0,
                             ScreenManager.screenBGOrigin, 1f, SpriteEffects.None, 1);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // An entry is highlighted only when it is under the cursor and this screen is the
                // active one.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }

            spriteBatch.End();
        }

    }
}
