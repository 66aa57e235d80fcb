/*
 * Keeps a multiplayer session and a gamertag-keyed table of Player objects in step over the
 * network. One constructor creates a new session and the other attaches to the game's existing
 * one; both register join, leave and end handlers that maintain the table. Update drains incoming
 * packets for each local gamer, using the first byte of each to choose how the rest is read.
 * Whenever the position timer passes its threshold, it then sends position, score, request
 * answers, queued messages, block builds and alien ship state. A single PacketReader and
 * PacketWriter are shared, so each read sequence must mirror the matching write.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public class PlayerSessionManager
    {
        public MultiplayerSettings settings;

        /// <summary>
        /// Millisecond accumulators that throttle the position, score and alien-sync sends.
        /// </summary>
        private float posFreqCounter = 0f;
        private float scoreFreqCounter = 0f;
        private float alienSyncFreqCounter = 0f;

        /// <summary>
        /// Keyed by gamertag. The controlling player is added by both constructors and re-added
        /// when the session ends.
        /// </summary>
        public Dictionary<string, Player> players = new Dictionary<string, Player>();

        PacketWriter packetWriter = new PacketWriter();
        PacketReader packetReader = new PacketReader();

        /// <summary>
        /// Message type bytes queued for sending; checkMessages sends the ones it recognises and
        /// clears the list on each send tick.
        /// </summary>
        public List<byte> messages = new List<byte>();

        System.Random random = new System.Random();

        /// <summary>
        /// Index given to the next remote player who joins. It starts at 1, stops rising at 7, and
        /// drops by one when a tracked remote player leaves.
        /// </summary>
        int sessionCounter = 1;

        SendDataOptions defaultSendOptions = SendDataOptions.InOrder;
        /// <summary>
        /// sendOptions is set back to defaultSendOptions at the end of every send tick, so any
        /// change to it lasts for one tick.
        /// </summary>
        SendDataOptions sendOptions = SendDataOptions.InOrder;

        // Requests sent to players
        List<Request> requests = new List<Request>();
        /// <summary>
        /// Scratch list that lets finished requests be removed after the scan over requests is
        /// complete.
        /// </summary>
        List<Request> requestsToRemove = new List<Request>();

        // For Session Creation
        public PlayerSessionManager(MultiplayerSettings settings)
        {
            // The local player is registered before the session exists, so the table is never
            // empty.
            players.Add(AvatarMayhemGame.controllingPlayer.gamer.Gamertag, AvatarMayhemGame.controllingPlayer);

            this.settings = settings;
            // settings must be assigned first, because CreateSession reads settings.gamerCount.
            CreateSession();

        }

        // For Session Join
        public PlayerSessionManager()
        {
            Gamer gamer = AvatarMayhemGame.controllingPlayer.gamer;
            players.Add(gamer.Gamertag, AvatarMayhemGame.controllingPlayer);

            // just use defaults, no settings for join
            settings = new MultiplayerSettings();

            // sign up for session events
            AvatarMayhemGame.networkSession.GamerJoined += GamerJoinedEventHandler;
            // The handlers attach to the session already stored in
            // AvatarMayhemGame.networkSession, so that session must exist before this constructor
            // runs.
            AvatarMayhemGame.networkSession.GamerLeft += GamerLeftEventHandler;
            AvatarMayhemGame.networkSession.SessionEnded += SessionEndedEventHandler;

        }

        // Create Session
        private void CreateSession()
        {
            try
            {
                // Any earlier session is ended before a new match is created with one local gamer
                // and at most settings.gamerCount gamers.
                AvatarMayhemGame.endSession();
                AvatarMayhemGame.networkSession = NetworkSession.Create(
                    NetworkSessionType.PlayerMatch,
                    1, settings.gamerCount);

                // sign up for session events
                AvatarMayhemGame.networkSession.GamerJoined += GamerJoinedEventHandler;
                AvatarMayhemGame.networkSession.GamerLeft += GamerLeftEventHandler;
                AvatarMayhemGame.networkSession.SessionEnded += SessionEndedEventHandler;

                // Prime Session Properties
                AvatarMayhemGame.networkSession.SessionProperties[0] = (byte)AvatarMayhemGame.getInstance().sessionSettings.gameType; // Game Type
                // Slots 0 to 5 publish the game type, world seed, texture pack, architecture
                // builder and the two scoring flags. The flags are booleans, converted to 0 or 1.
                AvatarMayhemGame.networkSession.SessionProperties[1] = AvatarMayhemGame.getInstance().WorldGenSeed; // World Gen Seed
                AvatarMayhemGame.networkSession.SessionProperties[2] = AvatarMayhemGame.getInstance().cubeTexturePack.index; // Texture Pack
                AvatarMayhemGame.networkSession.SessionProperties[3] = AvatarMayhemGame.getInstance().architectureBuilder.index; // Architecture Builder
                AvatarMayhemGame.networkSession.SessionProperties[4] = System.Convert.ToInt32(AvatarMayhemGame.getInstance().ScoreFrags); // Score
                AvatarMayhemGame.networkSession.SessionProperties[5] = System.Convert.ToInt32(AvatarMayhemGame.getInstance().ScoreDestruction); // Score
            }
            catch (System.Exception ex)
            {
                // A failure while creating or setting up the session is only printed, and the
                // constructor still returns normally.
                System.Console.Write(ex.StackTrace);
            }


        }

        private void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            // Each remote gamer gets a new Player. The local gamer is simply tagged with the
            // controlling player.
            if (!e.Gamer.IsLocal)
            {

                // Make a new player session
                Player session = new Player();
                session.gamer = e.Gamer;
                // The profile is fetched asynchronously; the result arrives at this Player's
                // EndGetProfile.
                session.gamer.BeginGetProfile(session.EndGetProfile, session.gamer);
                // In case, for some reason, we get two "Gamer Joined Events" for the same gamer
                if (!players.ContainsKey(e.Gamer.Gamertag))
                {
                    // On a duplicate join the first Player stays in the table, but this new one
                    // still takes an index and becomes the gamer's Tag.
                    players[e.Gamer.Gamertag] = session;
                }

                // For example, the first remote player gets index 1 and the next gets 2. The
                // seventh and every later joiner get 7 until someone leaves.
                session.index = sessionCounter;
                if (sessionCounter < 7)
                {
                    sessionCounter++;
                }

                // associate the session with the gamer
                e.Gamer.Tag = session;

                // Notification
                if (AvatarMayhemGame.getInstance().sandbox != null)
                {
                    AvatarMayhemGame.getInstance().sandbox.notifications.AddNotification(NotifyType.JOIN, e.Gamer.Gamertag);
                }
            }
            else
            {
                e.Gamer.Tag = AvatarMayhemGame.controllingPlayer;
            }
        }

        private void GamerLeftEventHandler(object sender, GamerLeftEventArgs e)
        {
            string key = e.Gamer.Gamertag;
            // The controlling player is never removed. Indices already given to remaining players
            // are not renumbered when someone leaves.
            if (!key.Equals(AvatarMayhemGame.controllingPlayer.gamer.Gamertag))
            {
                if (players.ContainsKey(key))
                {
                    players.Remove(key);
                    if (sessionCounter > 0)
                    {
                        sessionCounter--;
                    }
                }
            }

            // Notification
            if (AvatarMayhemGame.getInstance().sandbox != null)
            {
                // The leave notification is posted even when the local gamer is the one leaving.
                AvatarMayhemGame.getInstance().sandbox.notifications.AddNotification(NotifyType.LEAVE, key);
            }
        }

        private void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            // After ending the session, the players table of the game's psm is cleared and only
            // the controlling player is added back.
            AvatarMayhemGame.endSession();

            AvatarMayhemGame.getInstance().psm.players.Clear();
            AvatarMayhemGame.getInstance().psm.players.Add(AvatarMayhemGame.controllingPlayer.gamer.Gamertag, AvatarMayhemGame.controllingPlayer);

            // Notification
            if (AvatarMayhemGame.getInstance().sandbox != null)
            {
                AvatarMayhemGame.getInstance().sandbox.notifications.AddNotification(NotifyType.SESSIONEND, null);
            }
        }

        private void ReadIncomingPackets(LocalNetworkGamer gamer)
        {
            // Every queued packet for this local gamer is handled in one call.
            while (gamer.IsDataAvailable)
            {

                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);

                // Ignore the packet if the sender is the local gamer
                if (sender.IsLocal)
                {
                    // The local gamer's own packets are skipped before any byte is read; the next
                    // ReceiveData refills the reader.
                    continue;
                }


                // The first byte is the message type, and each branch below reads exactly the
                // fields the matching send in UpdateSession or its helpers writes.
                byte type = packetReader.ReadByte();

                Player player = null;
                players.TryGetValue(sender.Gamertag, out player);
                // A sender with no table entry, such as one whose data arrives before its join
                // event, gets a Player created here, so player is non-null below.
                if (player == null)
                {
                    player = new Player();
                    player.gamer = sender;
                    player.gamer.BeginGetProfile(player.EndGetProfile, player.gamer);
                    players[sender.Gamertag] = player;
                }

                // Alien Ship Control
                if (type == Constants.ALIEN_SYNC)
                {
                    // One (index, flipped, position) triple is read per local ship slot, so both
                    // sides need the same ships.Length. A triple whose index is out of range is
                    // read but not applied.
                    for (int i = 0; i < AlienManager.ships.Length; i++)
                    {
                        int index = packetReader.ReadByte();
                        bool isFlipped = packetReader.ReadBoolean();
                        Vector3 shipPosition = packetReader.ReadVector3();
                        if (index < AlienManager.ships.Length)
                        {
                            AlienManager.ships[index].isFlipped = isFlipped;
                            AlienManager.ships[index].Position = shipPosition;
                        }
                    }
                }
                // Fragged someone
                if (type == Constants.PLAYER_FRAGGED)
                {
                    AvatarMayhemGame.getInstance().sandbox.notifications.AddNotification(NotifyType.FRAG, sender.Gamertag);
                }
                // Request Avatar
                if (type == Constants.AVATAR_REQUESTED)
                {
                    // The request is answered on later send ticks through writeResponse and
                    // dropped once RequestResponseComplete is true.
                    requests.Add(new AvatarRequest(RequestType.Avatar, sender));
                }
                // Send Player Info
                if (type == Constants.AVATAR_DESC)
                {
                    readPlayerInfo(player);
                }
                // Block Construction
                if (type == Constants.BLOCK_WORLD_BUILD)
                {
                    World world = AvatarMayhemGame.getInstance().sandbox.data.blockWorld;

                    // The count is a single byte, matching the capped count written in
                    // checkBlockBuildEvents.
                    int numBlocks = packetReader.ReadByte();
                    for (int i = 0; i < numBlocks; i++)
                    {
                        int blockType = packetReader.ReadByte();
                        Vector3 pos = packetReader.ReadVector3();

                        AvatarMayhemGame.getInstance().blockManager.Build(
                            pos,
                            blockType,
                            world,
                            false); // This IsLocal flag should be set to false on all the network build events
                    }
                }
                // Score
                if (type == Constants.PLAYER_SCORE)
                {
                    // Two Int32 values, frags then destruction, in the order the score send writes
                    // them.
                    player.fragScore = packetReader.ReadInt32();
                    player.destructionScore = packetReader.ReadInt32();
                }
                // Tally Up Points
                if (type == Constants.PLAYER_HIT)
                {
                    player.stars();
                }
                // Update Player Position
                if (type == Constants.PLAYER_WORLD)
                {
                    // Fields are read in the order UpdateSession writes them: yaw, position,
                    // velocity, an equip byte and an animation byte.
                    player.AvatarYaw = packetReader.ReadSingle();
                    player.Position = packetReader.ReadVector3();
                    player.Velocity = packetReader.ReadVector3();
                    player.currentEquipState = (PlayerEquipState)packetReader.ReadByte();

                    PlayerAnimationType newAnim = (PlayerAnimationType)packetReader.ReadByte();
                    // if the animation changed
                    if (!(player.currentAnimationType == newAnim))
                    {
                        // handle resetting throw and faint animations on the avatar controller end
                        if (newAnim == PlayerAnimationType.Throw)
                        {
                            // Throw and Faint restart only when the animation changes to them, so
                            // repeated packets with the same animation leave it running. fragged
                            // is set by a new Faint and cleared by any other new animation.
                            player.uninteruptableAnimations[PlayerAnimationType.Throw].Reset();
                        }
                        else if (newAnim == PlayerAnimationType.Faint)
                        {
                            player.fragged = true;
                            player.uninteruptableAnimations[PlayerAnimationType.Faint].Reset();
                        }
                        else
                        {
                            player.fragged = false;
                        }

                        player.PlayAnimation(newAnim);
                    }

                    player.isFlying = player.currentAnimationType == PlayerAnimationType.Fly;

                    player.packetThisFrame = true;
                }

            }
        }

        private void readPlayerInfo(Player player)
        {
            // The description bytes are read in both branches, so the reader always moves past
            // them. A new description and renderer are built only when the player lacks a valid
            // one.
            if (player.avatarDescription == null
                || player.avatarRenderer == null
                || !player.avatarDescription.IsValid)
            {

                byte[] avatarData = packetReader.ReadBytes(Constants.AVATAR_DESCRIPTION_LENGTH);

                player.avatarDescription = new AvatarDescription(avatarData);
                player.avatarRenderer = new AvatarRenderer(player.avatarDescription);
            }
            else
            {
                packetReader.ReadBytes(Constants.AVATAR_DESCRIPTION_LENGTH);

            }
        }

        public void Update(GameTime gameTime)
        {
            // Without a session, nothing is sent or received.
            if (AvatarMayhemGame.networkSession != null)
            {
                UpdateSession(gameTime);
            }

        }

        private void UpdateSession(GameTime gameTime)
        {
            if (AvatarMayhemGame.networkSession != null)
            {

                // Both counters grow every frame. Scores are sent only inside a position tick, so
                // their effective interval is rounded up to the next position send.
                posFreqCounter += gameTime.ElapsedGameTime.Milliseconds;
                scoreFreqCounter += gameTime.ElapsedGameTime.Milliseconds;

                // posFreqCounter is shared, so with several local gamers only the first to pass
                // the threshold sends on a given tick; the reset stops the others.
                foreach (LocalNetworkGamer gamer in AvatarMayhemGame.networkSession.LocalGamers)
                {
                    // Receive packets
                    ReadIncomingPackets(gamer);

                    // Send down our player position
                    if (posFreqCounter > Constants.POSITION_SEND_FREQ)
                    {
                        // Reset
                        posFreqCounter = 0;

                        // A send clears the writer, so every block writes its type byte and
                        // payload and then sends before the next one starts.
                        packetWriter.Write(Constants.PLAYER_WORLD);
                        packetWriter.Write(AvatarMayhemGame.controllingPlayer.AvatarYaw);
                        packetWriter.Write(AvatarMayhemGame.controllingPlayer.Position);
                        packetWriter.Write(AvatarMayhemGame.controllingPlayer.Velocity);
                        packetWriter.Write((byte)AvatarMayhemGame.controllingPlayer.currentEquipState);
                        packetWriter.Write((byte)AvatarMayhemGame.controllingPlayer.currentAnimationType);
                        gamer.SendData(packetWriter, sendOptions);

                        // Send Out Requests
                        foreach (Request req in requests)
                        {
                            // Pending requests are answered on every send tick until they report
                            // completion.
                            req.writeResponse(gamer, packetWriter);
                        }

                        // Score Send
                        if (AvatarMayhemGame.getInstance().ScoreFrags || AvatarMayhemGame.getInstance().ScoreDestruction)
                        {
                            if (scoreFreqCounter > Constants.SCORE_SEND_FREQ)
                            {
                                scoreFreqCounter = 0;
                                packetWriter.Write(Constants.PLAYER_SCORE);
                                packetWriter.Write(AvatarMayhemGame.controllingPlayer.fragScore);
                                packetWriter.Write(AvatarMayhemGame.controllingPlayer.destructionScore);
                                gamer.SendData(packetWriter, sendOptions);
                            }
                        }

                        // Request Avatar Data If Needed
                        checkRequestAvatar(gamer);

                        // Write Any Messages
                        checkMessages(gamer);

                        // Check Block Build Events
                        checkBlockBuildEvents(gamer);

                        // AlienManager Checks
                        syncAlienManagerState(gamer, gameTime);

                        // Reset Score
                        if (AvatarMayhemGame.controllingPlayer.Hit)
                        {
                            // Sent on every tick while Hit is true; each receiver calls stars() on
                            // the sending player.
                            packetWriter.Write(Constants.PLAYER_HIT);
                            gamer.SendData(packetWriter, sendOptions);
                        }

                        sendOptions = defaultSendOptions;

                        // Finished requests are pruned only after this tick's answers have been
                        // written.
                        checkAndRemoveRequests();
                    }

                }
            }
        }

        // Determines if there is an Avatar Request that needs to be sent
        public void checkRequestAvatar(LocalNetworkGamer gamer)
        {
            foreach (Player session in players.Values)
            {
                // avatarRequested makes the request go out only once per player that lacks a
                // description, and it is sent reliably and in order.
                if (session.avatarDescription == null && !session.avatarRequested)
                {
                    packetWriter.Write(Constants.AVATAR_REQUESTED);
                    gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                    session.avatarRequested = true;
                }
            }
        }

        // Determines if any requests have resolved and are ready to be removed
        public void checkAndRemoveRequests()
        {
            // Two passes avoid removing items from requests while it is being scanned.
            requestsToRemove.Clear();
            for (int i = 0; i < requests.Count; i++)
            {
                if (requests[i].RequestResponseComplete)
                {
                    requestsToRemove.Add(requests[i]);
                }
            }
            for (int i = 0; i < requestsToRemove.Count; i++)
            {
                requests.Remove(requestsToRemove[i]);
            }
        }

        // Checks and Sends an requested messages
        public void checkMessages(LocalNetworkGamer gamer)
        {
            // Handle Messages
            int messageCount = messages.Count;
            if (messageCount > 0)
            {
                // Only PLAYER_FRAGGED is sent, one packet per queued copy; any other byte is
                // dropped by the Clear below.
                foreach (byte message in messages)
                {
                    if (message == Constants.PLAYER_FRAGGED)
                    {
                        packetWriter.Write(Constants.PLAYER_FRAGGED);
                        gamer.SendData(packetWriter, sendOptions);
                    }
                }
            }

            // Reset Messages
            messages.Clear();
        }

        public void checkBlockBuildEvents(LocalNetworkGamer gamer)
        {
            BlockManager bm = AvatarMayhemGame.getInstance().blockManager;

            int blockBuildEventCount = bm.networkBlockBuildEventQueue.Count;
            if (blockBuildEventCount > 0)
            {
                // At most MAX_BLOCK_CHANGE_PER_PACKET events go out per tick. For example, with 10
                // queued events and a cap of 4, entries 0 to 3 are written and marked, and the
                // rest wait.
                if (blockBuildEventCount > Constants.MAX_BLOCK_CHANGE_PER_PACKET) blockBuildEventCount = Constants.MAX_BLOCK_CHANGE_PER_PACKET;
                packetWriter.Write(Constants.BLOCK_WORLD_BUILD);
                packetWriter.Write((byte)blockBuildEventCount);

                for (int i = 0; i < blockBuildEventCount; i++)
                {
                    var p = bm.networkBlockBuildEventQueue[i];
                    packetWriter.Write((byte)p.BlockType);
                    packetWriter.Write(p.Position);

                    // Marks the event as sent; it stays in networkBlockBuildEventQueue because
                    // this method removes nothing from it.
                    p.IsNetworkWritten = true;
                }

                gamer.SendData(packetWriter, sendOptions);
            }

        }

        public void syncAlienManagerState(LocalNetworkGamer gamer, GameTime gameTime)
        {

            // The counter grows for every local gamer. It is reset only when the host of a
            // CityDefense game actually sends.
            alienSyncFreqCounter += gameTime.ElapsedGameTime.Milliseconds;

            if (gamer.IsHost)
            {

                if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense)
                {
                    if (alienSyncFreqCounter > Constants.ALIEN_MGR_SYNC_FREQ)
                    {
                        alienSyncFreqCounter = 0f;
                        packetWriter.Write(Constants.ALIEN_SYNC);
                        for (int i = 0; i < AlienManager.ships.Length; i++)
                        {
                            AlienShip ship = AlienManager.ships[i];
                            // The slot index is written as a byte, and readers apply each position
                            // only when that index is within their own ships array.
                            packetWriter.Write((byte)i);
                            packetWriter.Write(ship.isFlipped);
                            packetWriter.Write(ship.Position);
                        }
                        gamer.SendData(packetWriter, sendOptions);
                    }
                }

            }

        }

    }

}
