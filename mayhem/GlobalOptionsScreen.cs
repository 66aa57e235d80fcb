/*
 * Options menu with five entries for music volume, the controls screen, Y-axis and X-Z-axis
 * inversion, and Back. Each Selected handler plays the menu sound and then acts. Volume steps the
 * music manager and relabels its entry. The axis entries flip a global between 1 and -1. Controls
 * pushes another screen, and Back exits. Update rebuilds both axis labels every frame from the
 * globals before the base update, so the labels always reflect the current settings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using com.dreamwagon.axe;

namespace mayhem
{
    internal class GlobalOptionsScreen : MenuScreen
    {

        private MenuEntry musicToggleEntry;
        private MenuEntry controlsEntry;
        private MenuEntry yAxisEntry;
        private MenuEntry xzAxisEntry;
        private MenuEntry backEntry;

        /// <summary>
        /// Shared prefixes. Update appends "Normal" or "Inverted" to them.
        /// </summary>
        private static string yText = "Y Axis: ";
        private static string xzText = "X-Z Axis: ";
        /// <summary>
        /// These start as the bare prefixes until the first Update appends the current mode.
        /// </summary>
        private string yControlText = yText;
        private string xzControlText = xzText;

        public GlobalOptionsScreen() : base()
        {
            // The post-increment numbers the entries 0 to 4 in the order they are added.
            int index = 0;

            // The starting label is a fixed "8". The first selection replaces it with the music
            // manager's actual Step.
            musicToggleEntry = new MenuEntry("Music Volume: 8", index++);
            musicToggleEntry.Font = Fonts.Orion36;
            musicToggleEntry.Position = new Vector2(500, 0);
            musicToggleEntry.Selected += MusicToggleSelected;
            MenuEntries.Add(musicToggleEntry);

            controlsEntry = new MenuEntry("View Controls", index++);
            controlsEntry.Font = Fonts.Orion36;
            controlsEntry.Position = new Vector2(500, 0);
            controlsEntry.Selected += ControlsSelected;
            MenuEntries.Add(controlsEntry);

            yAxisEntry = new MenuEntry(yControlText, index++);
            yAxisEntry.Font = Fonts.Orion36;
            yAxisEntry.Position = new Vector2(500, 0);
            yAxisEntry.Selected += YSelected;
            MenuEntries.Add(yAxisEntry);

            xzAxisEntry = new MenuEntry(xzControlText, index++);
            xzAxisEntry.Font = Fonts.Orion36;
            xzAxisEntry.Position = new Vector2(500, 0);
            xzAxisEntry.Selected += XZSelected;
            MenuEntries.Add(xzAxisEntry);

            backEntry = new MenuEntry("Back", index++);
            backEntry.Font = Fonts.Orion36;
            backEntry.Position = new Vector2(500, 0);
            backEntry.Selected += BackSelected;
            MenuEntries.Add(backEntry);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // This overrides every position set above. x is the screen center minus 200,
                // truncated to int, and y is 200 + 60 * (i + 1). The first entry sits at y 260 and
                // the fifth at y 500.
                MenuEntries[i].Position = new Vector2((int)GameProperties.ScreenCenterPoint.X - 200, 200 + (60 * (i + 1)));
            }

        }

        public void MusicToggleSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            // The volume is adjusted before Step is read, so the label shows the new value.
            AvatarMayhemGame.getInstance().musicManager.AdjustVolume();
            musicToggleEntry.Text = "Music Volume: " + AvatarMayhemGame.getInstance().musicManager.Step;
        }

        public void YSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            // A value of 1 becomes -1. Any other value, including 0, becomes 1.
            AvatarMayhemGame.yControl = AvatarMayhemGame.yControl == 1 ? -1 : 1;
        }

        public void XZSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            AvatarMayhemGame.xzControl = AvatarMayhemGame.xzControl == 1 ? -1 : 1;
        }

        public void ControlsSelected(object sender, MenuEntrySelectedEventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            // Pushes whatever screen is stored under Screens.Controls in the shared screen map.
            ScreenManager.AddScreen(ScreenConstants.screenMap[Screens.Controls]);
        }
        
        public void BackSelected(object sender, EventArgs e)
        {
            AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
            // Uses GameScreen.ExitScreen, so the menu either leaves at once or after its
            // off-transition, depending on TransitionOffTime.
            ExitScreen();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Rebuilt every frame, so a toggle in YSelected or XZSelected shows up by the next
            // draw.
            yControlText = yText + (AvatarMayhemGame.yControl == 1 ? "Normal" : "Inverted");
            xzControlText = xzText + (AvatarMayhemGame.xzControl == 1 ? "Normal" : "Inverted");
            
            yAxisEntry.Text = yControlText;
            xzAxisEntry.Text = xzControlText;

            // The base update runs last, so the menu's transition and state logic still runs after
            // the labels are refreshed.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.Begin();
            // The background is shifted by the inherited offset and drawn around ScreenManager's
            // origin at scale 1.
            sb.Draw(ScreenManager.screenBG, ScreenManager.screenBGPosition + offset, null, Color.White, 0.0f, ScreenManager.screenBGOrigin, 1.0f, SpriteEffects.None, 1.0f);


            for (int i = 0; i < MenuEntries.Count; i++)
            {

                MenuEntry entry = MenuEntries[i];

                // Highlighting needs the screen to be active, so a covered or unfocused menu shows
                // no selected entry.
                bool isSelected = IsActive && (i == selectedEntry);
                entry.Draw(this, isSelected, gameTime);
            }

            sb.End();
        }
    }
}
