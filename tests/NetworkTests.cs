/*
 * Tests online play by hosting or joining through the real menus and then acting as the other
 * gamer. Remote adds a NetworkGamer to the session, Send writes one packet as that gamer and runs
 * frames so the game reads it, and Received drains what the game has sent to it. The constructor
 * returns to the main menu, turns trial mode off and LIVE Gold on. Dispose turns both back and
 * ends the session. It also empties the shared list of open sessions, so a later join screen finds
 * no leftover sessions.
 */
using System;
using System.Linq;
using System.Reflection;
using mayhem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using TechCraftEngine.WorldEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Online play, behind the trial check: each test first turns the stand-in's trial off and
    /// LIVE Gold on, and puts both back afterwards. The other gamer is one the test adds to the
    /// session and speaks for with real packets.
    /// </summary>
    [Collection("game")]
    public class NetworkTests : IDisposable
    {
        private static AvatarMayhemGame Game { get { return GameDriver.Game; } }
        private static Player Me { get { return AvatarMayhemGame.controllingPlayer; } }
        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own writer and reader,
        /// reused across its sends and receives.
        /// </summary>
        private readonly PacketWriter writer = new PacketWriter();
        private readonly PacketReader reader = new PacketReader();

        public NetworkTests()
        {
            MenuTests.MainMenu();
            Guide.IsTrialMode = false;
            SignedInGamer.At(PlayerIndex.One).IsGold = true;
        }

        public void Dispose()
        {
            Guide.IsTrialMode = true;
            SignedInGamer.At(PlayerIndex.One).IsGold = false;
            // Ending the session and turning online play off leave no live session for the next
            // test in the collection. Every access to NetworkSession.Open in these tests takes the
            // same lock.
            AvatarMayhemGame.endSession();
            Game.onlinePlay = false;
            lock (NetworkSession.Open) NetworkSession.Open.Clear();
        }

        /// <summary>Online Game, Create Game, Start Game: the game hosts and builds its city.</summary>
        private static void Host()
        {
            // Online Game is main-menu entry 1, Create Game is entry 0 on the next screen, and
            // Start Game is entry 3 on the one after. Each new screen's cursor is reset first so
            // those numbers count from the top.
            MenuTests.Choose(1);
            Assert.IsType<MultiPlayerSelectScreen>(Game.screenManager.GetScreens().Last());
            MenuTests.First(Game.screenManager.GetScreens().Last());
            MenuTests.Choose(0);
            MenuTests.First(Game.screenManager.GetScreens().Last());
            MenuTests.Choose(3);
            WaitForWorld();
        }

        private static void WaitForWorld()
        {
            // World building can take many frames: the test waits at most 1200 for the world
            // component to be added, then fails if it has not been.
            for (int i = 0; i < 1200 && !Game.Components.Contains(Game.sandbox); i++) GameDriver.Frames(1);
            Assert.Contains(Game.sandbox, Game.Components);
        }

        private static NetworkGamer Remote(NetworkSession session, string gamertag, bool isHost)
        {
            // The two frames let the game see the new gamer join before the caller sends or checks
            // anything.
            NetworkGamer remote = session.AddGamer(new NetworkGamer(gamertag, false, isHost));
            GameDriver.Frames(2);
            return remote;
        }

        private void Send(NetworkGamer from, Action<PacketWriter> write)
        {
            write(writer);
            from.Send(writer, null);
            // Three frames give the game time to read and act on the packet before the caller
            // asserts.
            GameDriver.Frames(3);
        }

        /// <summary>Every packet the remote gamer has been sent so far, as its first byte and length.</summary>
        private (byte type, int length)[] Received(NetworkGamer remote)
        {
            var packets = new System.Collections.Generic.List<(byte, int)>();
            // Draining empties the queue, so calling Received before an action drops older
            // packets, and the next call sees only new ones. The length is the whole packet's
            // length, first byte included.
            while (remote.HasData)
            {
                int length = remote.Receive(reader, out NetworkGamer sender);
                packets.Add((reader.ReadByte(), length));
            }
            return packets.ToArray();
        }

        [Fact]
        public void TheHostsSessionCarriesTheSixSessionProperties()
        {
            // These settings are set before hosting so that the session properties are built from
            // them.
            Game.sessionSettings.gameType = GameType.CityDefense;
            Game.ScoreFrags = true;
            Game.ScoreDestruction = false;
            Host();

            NetworkSessionProperties properties = AvatarMayhemGame.networkSession.SessionProperties;
            // With CityDefense chosen, slot 0 holds 1. Slots 1 to 3 hold the seed and the texture
            // and architecture indexes. Slots 4 and 5 hold ScoreFrags true as 1 and
            // ScoreDestruction false as 0.
            Assert.Equal(1, properties[0]);
            Assert.Equal(Game.WorldGenSeed, properties[1]);
            Assert.Equal(Game.cubeTexturePack.index, properties[2]);
            Assert.Equal(Game.architectureBuilder.index, properties[3]);
            Assert.Equal(1, properties[4]);
            Assert.Equal(0, properties[5]);
            Assert.True(AvatarMayhemGame.networkSession.LocalGamers.Single().IsHost);
        }

        [Fact]
        public void FindListsAHostedSessionAndJoinBuildsTheHostsWorld()
        {
            // A session built by hand with the same six-slot layout, made findable by adding it to
            // the open list. The seed 222333444 and the index 1 in slots 2 and 3 are what the join
            // assertions below expect.
            NetworkSession hosted = new NetworkSession(8);
            NetworkGamer host = Remote(hosted, "Host", true);
            int[] values = { 1, 222333444, 1, 1, 1, 0 };
            for (int i = 0; i < values.Length; i++) hosted.SessionProperties[i] = values[i];
            lock (NetworkSession.Open) NetworkSession.Open.Add(hosted);

            MenuTests.Choose(1);
            MenuTests.First(Game.screenManager.GetScreens().Last());
            MenuTests.Choose(1);
            JoinGameScreen join = Assert.IsType<JoinGameScreen>(Game.screenManager.GetScreens().Last());
            // The private session list is read by reflection so its current item and entries can
            // be checked.
            ListSelect list = (ListSelect)typeof(JoinGameScreen).GetField("sessionSelect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(join);
            // A second session is chosen, then gone at the next refresh: the list starts again at the first.
            NetworkSession other = new NetworkSession(8);
            Remote(other, "Other", true);
            for (int i = 0; i < values.Length; i++) other.SessionProperties[i] = values[i];
            lock (NetworkSession.Open) NetworkSession.Open.Add(other);
            // checkSessions is called directly to refresh the list at once instead of waiting for
            // the screen's own refresh.
            join.checkSessions();
            GameDriver.Press(Keys.Down);
            Assert.StartsWith("Other", list.CurrentItem().Name);
            lock (NetworkSession.Open) NetworkSession.Open.Remove(other);
            join.checkSessions();
            Assert.StartsWith("Host", list.CurrentItem().Name);
            // With one session left, its line is built from the gamertag, the gamer count and the
            // game type. Its second line comes from the texture pack, the architecture and the
            // scoring setting, chosen by the values in slots 2 to 4.
            Assert.StartsWith("Host  - 1 Gamers  - City Defense", list.Items.Single().Name);
            Assert.StartsWith("Rainbow - Giant Tower - Score On", list.Items.Single().SubText);

            // Space joins the selected session, and the game then builds the host's world from the
            // session properties.
            GameDriver.Press(Keys.Space);
            WaitForWorld();

            Assert.Same(hosted, AvatarMayhemGame.networkSession);
            Assert.Equal(222333444, Game.WorldGenSeed);
            Assert.Same(AssetLibrary.cubeTexturePacks[1], Game.cubeTexturePack);
            Assert.Same(AssetLibrary.architectureBuilders[1], Game.architectureBuilder);
            // Joining also switches the world's texture atlas to the chosen pack's texture.
            Assert.Same(AssetLibrary.cubeTexturePacks[1].texture, World._textureAtlas);
            Assert.True(Game.ScoreFrags);
            Assert.False(Game.ScoreDestruction);
            Assert.Equal(GameType.CityDefense, Game.sessionSettings.gameType);
            Assert.Contains("Host", Game.psm.players.Keys);
        }

        [Fact]
        public void RemotePacketsMoveTheRemotePlayerBuildBlocksAndReportKnockOuts()
        {
            Host();
            NetworkGamer remote = Remote(AvatarMayhemGame.networkSession, "Remote", false);
            Assert.Contains(Game.sandbox.notifications.notifications, n => n.message.ToString() == "Remote has joined!");

            // This packet is byte 11, a float, two vectors and two bytes. The test expects the
            // float as yaw, the first vector as position and the last two bytes as equip state and
            // animation.
            Send(remote, w => { w.Write((byte)11); w.Write(1.5f); w.Write(new Vector3(20, 0, 30)); w.Write(Vector3.Zero); w.Write((byte)PlayerEquipState.Bomb); w.Write((byte)PlayerAnimationType.Run); });
            Player player = Game.psm.players["Remote"];
            Assert.Equal(new Vector3(20, 0, 30), player.Position);
            Assert.Equal(1.5f, player.AvatarYaw);
            Assert.Equal(PlayerEquipState.Bomb, player.currentEquipState);
            Assert.Equal(PlayerAnimationType.Run, player.currentAnimationType);

            // The block is removed first so that the block read afterwards can only come from the
            // packet. It is read at the cell's centre, 3.5, 60.5, 4.5, for the cell at 3, 60, 4.
            Game.sandbox.data.blockWorld.RemoveBlock(3, 60, 4);
            Send(remote, w => { w.Write((byte)6); w.Write((byte)1); w.Write((byte)9); w.Write(new Vector3(3, 60, 4)); });
            Assert.Equal(BlockType.RadioactiveGreen, Game.sandbox.data.blockWorld.BlockAtPoint(new Vector3(3.5f, 60.5f, 4.5f)));

            Send(remote, w => w.Write((byte)70));
            Assert.Contains(Game.sandbox.notifications.notifications, n => n.message.ToString() == "Remote was fragged!");

            // The two ints after byte 15 become the remote player's frag score, 3, and destruction
            // score, 7.
            Send(remote, w => { w.Write((byte)15); w.Write(3); w.Write(7); });
            Assert.Equal(3, player.fragScore);
            Assert.Equal(7, player.destructionScore);

            // Death particles rise from the knocked-out player, though the local one is alive.
            TechCraftEngine.Particles.ParticleSystem stars = ParticleSystemManager.particleSystems[ParticleSystemType.WobbleSledge];
            // The particle count is private, so it is read by reflection before and after the
            // knock-out to show new particles were spawned.
            FieldInfo count = typeof(TechCraftEngine.Particles.ParticleSystem).GetField("count", BindingFlags.NonPublic | BindingFlags.Instance);
            int before = (int)count.GetValue(stars);
            player.Health = 0;
            GameDriver.Frames(5);
            Assert.True((int)count.GetValue(stars) > before);
        }

        [Fact]
        public void AvatarsAreAskedForAndSentBack()
        {
            Host();
            NetworkGamer remote = Remote(AvatarMayhemGame.networkSession, "Remote", false);
            // Ten frames after the join, the game has sent the new gamer a one-byte packet of type
            // 9. Once the gamer sends the same byte back, the game answers with AVATAR_DESC
            // followed by its description.
            GameDriver.Frames(10);
            Assert.Contains(Received(remote), p => p.type == 9 && p.length == 1);

            Send(remote, w => w.Write((byte)9));
            GameDriver.Frames(10);
            Assert.Contains(Received(remote), p => p.type == Constants.AVATAR_DESC && p.length == 1 + Constants.AVATAR_DESCRIPTION_LENGTH);

            byte[] description = new byte[Constants.AVATAR_DESCRIPTION_LENGTH];
            description[7] = 42;
            // The description the remote sends is stored on its player as is, and a renderer is
            // made for it.
            Send(remote, w => { w.Write(Constants.AVATAR_DESC); w.Write(description); });
            Assert.Equal(description, Game.psm.players["Remote"].avatarDescription.Description);
            Assert.NotNull(Game.psm.players["Remote"].avatarRenderer);
        }

        [Fact]
        public void ThePositionPacketIsSentAloneAndAHitGoesInItsOwnPacket()
        {
            Host();
            NetworkGamer remote = Remote(AvatarMayhemGame.networkSession, "Remote", false);
            // Draining first discards the packets sent when the gamer joined, so only this
            // update's packets are checked.
            Received(remote);
            Game.onlinePlay = false;
            Me.Hit = true;

            // One direct Update with 150 ms elapsed drives the sending without running whole
            // frames.
            Game.psm.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(150)));

            var packets = Received(remote);
            // The position goes out as a 31-byte PLAYER_WORLD packet, and the hit as its own
            // one-byte packet of type 14.
            Assert.Contains((Constants.PLAYER_WORLD, 31), packets);
            Assert.Contains(((byte)14, 1), packets);
            Game.onlinePlay = true;
        }


        [Fact]
        public void AGamerLeavingAndTheSessionEndingAreHandled()
        {
            Host();
            NetworkSession session = AvatarMayhemGame.networkSession;
            NetworkGamer remote = Remote(session, "Remote", false);
            Assert.Contains("Remote", Game.psm.players.Keys);

            // When a gamer leaves, its player is removed and a "has left" notification is shown.
            session.RemoveGamer(remote);
            GameDriver.Frames(2);
            Assert.DoesNotContain("Remote", Game.psm.players.Keys);
            Assert.Contains(Game.sandbox.notifications.notifications, n => n.message.ToString() == "Remote has left!");

            // A second remote is added so that ending the session has another player to clear.
            // Afterwards the session is null, only the local player remains, and the session-end
            // notice is shown.
            Remote(session, "Other", false);
            session.End();
            GameDriver.Frames(2);
            Assert.Null(AvatarMayhemGame.networkSession);
            Assert.Equal(new[] { Me.gamer.Gamertag }, Game.psm.players.Keys.ToArray());
            Assert.Contains(Game.sandbox.notifications.notifications, n => n.message.ToString() == NotifyQueue.sessionEnd);
        }
    }
}
