// Stand-in for XNA's Microsoft.Xna.Framework.Net, which MonoGame lacks: network sessions that
// live in this process. A session is listed by Find once created; packets are the real bytes of
// PacketWriter, queued for the other gamers of the session and read back through PacketReader.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Only PlayerMatch is defined here, while XNA's NetworkSessionType also has Local, SystemLink
    /// and Ranked.
    /// </summary>
    public enum NetworkSessionType { PlayerMatch = 2 }

    [Flags]
    public enum SendDataOptions { Reliable = 1, InOrder = 2, ReliableInOrder = 3 }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }

        /// <summary>The bytes written so far; the writer starts empty again.</summary>
        internal byte[] Take()
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }

        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }

        internal void SetData(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }

    public class NetworkGamer : Gamer
    {
        private readonly Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();
        internal NetworkSession Session;

        internal NetworkGamer(string gamertag, bool isLocal, bool isHost) : base(gamertag)
        {
            IsLocal = isLocal;
            IsHost = isHost;
        }

        public bool IsLocal { get; private set; }
        public bool IsHost { get; private set; }

        /// <summary>Queues the written bytes for the recipient, or for every other gamer of the session.</summary>
        internal void Send(PacketWriter data, NetworkGamer recipient)
        {
            // Packets reach the other gamers' inboxes at once here, whereas XNA sends queued data
            // during NetworkSession.Update.
            byte[] bytes = data.Take();
            foreach (NetworkGamer gamer in Session.Gamers.ToArray())
                if (gamer != this && (recipient == null || gamer == recipient))
                    lock (gamer.inbox) gamer.inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, bytes));
        }

        internal bool HasData { get { lock (inbox) return inbox.Count > 0; } }

        internal int Receive(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet;
            lock (inbox) packet = inbox.Dequeue();
            sender = packet.Key;
            data.SetData(packet.Value);
            return packet.Value.Length;
        }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        internal LocalNetworkGamer(string gamertag, bool isHost) : base(gamertag, true, isHost) { }

        public bool IsDataAvailable { get { return HasData; } }

        public int ReceiveData(PacketReader data, out NetworkGamer sender) { return Receive(data, out sender); }

        /// <summary>
        /// The options are ignored here, so every packet is kept and arrives in order, whereas XNA
        /// may drop or reorder packets sent without Reliable or InOrder.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options) { Send(data, null); }

        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient) { Send(data, recipient); }
    }

    public sealed class NetworkSessionProperties
    {
        private readonly int?[] values = new int?[8];

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs { }

    public class QualityOfService
    {
        /// <summary>
        /// Never set in this stub, so it stays zero, unlike XNA, which measures the round trip to
        /// the session host.
        /// </summary>
        public TimeSpan AverageRoundtripTime { get; internal set; }
    }

    public sealed class AvailableNetworkSession
    {
        internal NetworkSession Session;

        public string HostGamertag { get { return Session.Gamers.First(g => g.IsHost).Gamertag; } }
        public int CurrentGamerCount { get { return Session.Gamers.Count; } }
        public QualityOfService QualityOfService { get { return Session.Quality; } }
        public NetworkSessionProperties SessionProperties { get { return Session.SessionProperties; } }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list) { }

        public void Dispose() { }
    }

    public sealed class NetworkSession : IDisposable
    {
        internal static readonly List<NetworkSession> Open = new List<NetworkSession>();
        internal readonly List<NetworkGamer> Gamers = new List<NetworkGamer>();
        internal readonly QualityOfService Quality = new QualityOfService();
        private readonly Queue<Action> events = new Queue<Action>();
        private readonly int maxGamers;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        public NetworkSessionProperties SessionProperties { get; private set; }
        public GamerCollection<NetworkGamer> AllGamers { get { return new GamerCollection<NetworkGamer>(Gamers.ToArray()); } }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get { return new GamerCollection<LocalNetworkGamer>(Gamers.OfType<LocalNetworkGamer>().ToArray()); } }

        internal NetworkSession(int maxGamers)
        {
            this.maxGamers = maxGamers;
            SessionProperties = new NetworkSessionProperties();
        }

        /// <summary>The profile on pad One, which needs LIVE Gold and the full game to play online.</summary>
        private static SignedInGamer OnlineProfile()
        {
            SignedInGamer profile = SignedInGamer.At(PlayerIndex.One);
            if (profile == null || !profile.IsGold || Guide.IsTrialMode)
                throw new InvalidOperationException("Online sessions need a signed-in LIVE Gold profile and the full game.");
            return profile;
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            SignedInGamer profile = OnlineProfile();
            NetworkSession session = new NetworkSession(maxGamers);
            session.AddGamer(new LocalNetworkGamer(profile.Gamertag, true));
            lock (Open) Open.Add(session);
            return session;
        }

        /// <summary>
        /// sessionType, maxLocalGamers and searchProperties are ignored here, so any open session
        /// with a host and a free slot is listed, whereas XNA filters sessions on the search
        /// properties.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            OnlineProfile();
            lock (Open)
                return new AvailableNetworkSessionCollection(Open.Where(s => s.Gamers.Count < s.maxGamers && s.Gamers.Any(g => g.IsHost))
                    .Select(s => new AvailableNetworkSession { Session = s }).ToList());
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            SignedInGamer profile = OnlineProfile();
            NetworkSession session = availableSession.Session;
            lock (Open)
                if (!Open.Contains(session) || session.Gamers.Count >= session.maxGamers)
                    throw new InvalidOperationException("The session is no longer available.");
            foreach (NetworkGamer gamer in session.Gamers.ToArray()) session.QueueJoined(gamer);
            session.AddGamer(new LocalNetworkGamer(profile.Gamertag, false));
            return session;
        }

        /// <summary>Adds a gamer; GamerJoined is raised at the next Update.</summary>
        internal NetworkGamer AddGamer(NetworkGamer gamer)
        {
            gamer.Session = this;
            Gamers.Add(gamer);
            QueueJoined(gamer);
            return gamer;
        }

        internal void RemoveGamer(NetworkGamer gamer)
        {
            Gamers.Remove(gamer);
            events.Enqueue(() => { if (GamerLeft != null) GamerLeft(this, new GamerLeftEventArgs(gamer)); });
        }

        /// <summary>The host ends the session; SessionEnded is raised at the next Update.</summary>
        internal void End()
        {
            lock (Open) Open.Remove(this);
            events.Enqueue(() => { if (SessionEnded != null) SessionEnded(this, new NetworkSessionEndedEventArgs()); });
        }

        private void QueueJoined(NetworkGamer gamer)
        {
            events.Enqueue(() => { if (GamerJoined != null) GamerJoined(this, new GamerJoinedEventArgs(gamer)); });
        }

        /// <summary>Raises the events that arrived since the last call.</summary>
        public void Update()
        {
            while (events.Count > 0) events.Dequeue()();
        }

        /// <summary>This machine's gamers leave; the session closes when its host leaves.</summary>
        public void Dispose()
        {
            events.Clear();
            // Local gamers are dropped here without GamerLeft being queued for the gamers who
            // stay, whereas XNA reports a departing gamer to the rest of the session.
            Gamers.RemoveAll(g => g.IsLocal);
            if (!Gamers.Any(g => g.IsHost)) lock (Open) Open.Remove(this);
        }
    }
}
