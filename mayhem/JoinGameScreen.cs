/*
 * Lists the network sessions a player can join and joins the chosen one. checkSessions queries
 * player-match sessions and rebuilds the items in sessionSelect. It runs once from the constructor
 * and again each time the counter in Update passes pingTime. HandleInput moves through the list,
 * joins the selected session on Ok unless it is the placeholder keyed by NO_SESSION_KEY, and on
 * Back ends the session and leaves the screen. When joining fails, JoinSession rebuilds the screen
 * stack around the main menu and an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using com.dreamwagon.axe;

namespace mayhem
{
    class JoinGameScreen : MenuScreen
    {
        OkScreen messageScreen;
        ListSelect sessionSelect = new ListSelect(5, 640, new Vector2(320, 270));

        /// <summary>
        /// Key of the placeholder item used when no session can be listed; such an item is never
        /// joined.
        /// </summary>
        private string NO_SESSION_KEY = "no_sessions";

        #region Session Seeking
        /// <summary>
        /// Milliseconds between refreshes: 10000, the ten seconds the placeholder text mentions.
        /// </summary>
        private float pingTime = 10000f;
        private float pingTimeCounter = 0;
        #endregion

        Vector2 aBtnPosition = new Vector2(330, 580);
        Vector2 joinTxtPosition = new Vector2(400, 570);
        Vector2 bBtnPosition = new Vector2(700, 580);
        Vector2 backTxtPosition = new Vector2(770, 570);

        public JoinGameScreen()
        {
            sessionSelect.LoadContent(AvatarMayhemGame.getInstance().Content);
            // Fills the list at once instead of waiting for the first refresh interval.
            checkSessions();
        }
        public override void HandleInput()
        {
            // CursorUp moves the list with TransitionDirection.Down and CursorDown with Up; only
            // one of the two is handled per call.
            if(InputManager.IsActionTriggered(InputManager.Action.CursorUp))
            {
                sessionSelect.NextItem(TransitionDirection.Down);
            }
            else if(InputManager.IsActionTriggered(InputManager.Action.CursorDown))
            {
                sessionSelect.NextItem(TransitionDirection.Up);
            }

            if(InputManager.IsActionTriggered(InputManager.Action.Ok))
            {
                ListItem selected = sessionSelect.CurrentItem();

                // Placeholder items carry no session, so Ok on one does nothing, not even a sound.
                if(!selected.Key.Equals(NO_SESSION_KEY))
                {
                    AudioManager.Play(AvatarMayhemAudio.MenuSelect);
                    JoinSession(selected);                    
                }
                
            }
            if(InputManager.IsActionTriggered(InputManager.Action.Back))
            {
                AudioManager.Play(AvatarMayhemAudio.MenuMove);
                AvatarMayhemGame.endSession();
                ExitScreen();
            }
        }

        private void JoinSession(ListItem selected)
        {
            try
            {
                // The joined session is stored on the game before joinGame receives the host's
                // SessionProperties.
                AvatarMayhemGame.networkSession = NetworkSession.Join(selected.AvailableNetworkSession);
                AvatarMayhemGame.getInstance().joinGame(this, selected.AvailableNetworkSession.SessionProperties);

            }
            catch (Exception)
            {
                // An exception from either call lands here. The screen stack is cleared, online
                // play is switched off and the sandbox component is removed. The main menu and the
                // message are then added back only if they are not already present.
                messageScreen  =  new OkScreen("Unable to join game.", Fonts.Orion24, 0);
                this.ScreenManager.RemoveAllScreens();
                AvatarMayhemGame.getInstance().onlinePlay = false;
                ScreenManager.Game.Components.Remove(AvatarMayhemGame.getInstance().sandbox);
                 if (!this.ScreenManager.GetScreens().Contains(AvatarMayhemGame.getInstance().mainMenuScreen))
                        this.ScreenManager.AddScreen(AvatarMayhemGame.getInstance().mainMenuScreen);
                 if (!this.ScreenManager.GetScreens().Contains(messageScreen))
                     this.ScreenManager.AddScreen(messageScreen);
            }
        }

        public void checkSessions()
        {
            List<ListItem> items = new List<ListItem>();
            ListItem noGames;
            try
            {
                // Searches for PlayerMatch sessions for one local gamer, with no property filter.
                AvailableNetworkSessionCollection sessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, null);

                // A null or empty result becomes a single placeholder item.
                if (sessions == null || sessions.Count < 1)
                {
                    noGames = new ListItem();
                    noGames.Key = NO_SESSION_KEY;
                    noGames.Name = "No games available.";
                    noGames.SubText = "Session list will refresh every ten seconds...";
                    items.Add(noGames);

                }
                else
                {
                    foreach (AvailableNetworkSession session in sessions)
                    {
                        // Properties 0, 2, 3, 4 and 5 are read as ints, and index 1 is not read
                        // here. An out-of-range index into the name tables throws and falls to the
                        // catch below.
                        int gameTypeIndex = (int)session.SessionProperties[0];
                        int skins = (int)session.SessionProperties[2];
                        int builders = (int)session.SessionProperties[3];
                        int scoreDisplay = (int)session.SessionProperties[4];
                        int maxScore = (int)session.SessionProperties[5];

                        // Either value equal to 1 turns scoring on: scoreDisplay 0 with maxScore 1
                        // still gives "Score On ".
                        string scoreText = scoreDisplay == 1 || maxScore == 1 ? "Score On " : "Score Off ";

                        ListItem item = new ListItem()
                        {
                            Key = session.HostGamertag,
                            AvailableNetworkSession = session,
                            Name = session.HostGamertag + "  - " + session.CurrentGamerCount + " Gamers  - " + Constants.GAME_TYPE_NAMES[gameTypeIndex],
                            SubText = AssetLibrary.cubeTexturePacks[skins].name + " - " + AssetLibrary.architectureBuilders[builders].name + " - " + scoreText + " - Ping: " + 
                            (int)session.QualityOfService.AverageRoundtripTime.TotalMilliseconds + "ms"
                        };

                        items.Add(item);
                    }
                }
            }
            catch (Exception)
            {
                // Items added before a failure stay, followed by this one, so the list always ends
                // up with at least one entry.
                noGames = new ListItem();
                noGames.Key = NO_SESSION_KEY;
                noGames.Name = "Connection Problem - Check Network";
                items.Add(noGames);
            }

            sessionSelect.Items = items;
            
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Adds the millisecond part of this frame's elapsed time. The counter resets to 0 once
            // it passes pingTime, and any excess is dropped.
            pingTimeCounter += gameTime.ElapsedGameTime.Milliseconds;
            if(pingTimeCounter > pingTime)
            {
                pingTimeCounter = 0;
                checkSessions();
            }
            sessionSelect.Update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            // The session list is drawn before this batch begins, so the buttons and labels are
            // drawn over it.
            sessionSelect.Draw(gameTime, sb);

            sb.Begin();           

            sb.Draw(MainMenuScreen.AButton, aBtnPosition, null, Color.White, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
            // The black outline is drawn first, then the white text on top at the same position.
            Fonts.DrawTextOutline(sb, Fonts.Orion36, "Join", joinTxtPosition, Color.Black, 1f, 3f);
            sb.DrawString(Fonts.Orion36, "Join", joinTxtPosition, Color.White);

            sb.Draw(MainMenuScreen.BButton, bBtnPosition, null, Color.White, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
            Fonts.DrawTextOutline(sb, Fonts.Orion36, "Back", backTxtPosition, Color.Black, 1f, 3f);
            sb.DrawString(Fonts.Orion36, "Back", backTxtPosition, Color.White);

            sb.End();
        }
    }
}
