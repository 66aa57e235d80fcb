/*
 * Small types for networked play: ListItem holds one entry of a menu list (a key, a name, a
 * subtext and an optional available network session), while Request and AvatarRequest stand for a
 * pending request from a peer that is answered by writing a packet. AvatarRequest replies with the
 * AVATAR_DESC tag followed by the controlling player's avatar description, sends it to the
 * requester alone, and then marks itself complete.
 */
using System;
using MapEditor;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using TechCraftEngine;
using Microsoft.Xna.Framework.Net;
using TechCraftEngine.WorldEngine;

namespace mayhem 
{
    public class ListItem
    {
        private Object key;
        private String name;
        private String subText;
        private AvailableNetworkSession availableNetworkSession;

        public object Key { get { return key; } set { key = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string SubText { get { return subText; } set { subText = value; } }
        public AvailableNetworkSession AvailableNetworkSession { get { return availableNetworkSession; } set { availableNetworkSession = value; } }
    }
    /// <summary>
    /// A pending request from a peer; writeResponse sends the answer and sets
    /// RequestResponseComplete so it can be dropped. The base version writes nothing and never marks
    /// itself complete.
    /// </summary>
    public class Request
    {
        public RequestType requestType;
        protected NetworkGamer requester;
        public bool RequestResponseComplete = false;
        public Request(RequestType requestType, NetworkGamer requester) {
            this.requestType = requestType;
            this.requester = requester;
        }
        public virtual void writeResponse(LocalNetworkGamer gamer, PacketWriter packetWriter) {
        }
    }
    public class AvatarRequest : Request
    {
        public AvatarRequest(RequestType requestType, NetworkGamer requester) : base(requestType, requester) {
        }
        public override void writeResponse(LocalNetworkGamer gamer, PacketWriter packetWriter) {
            // The tag byte goes first so the receiver can tell what kind of packet follows before
            // it reads the payload.
            packetWriter.Write(Constants.AVATAR_DESC);
            packetWriter.Write(AvatarMayhemGame.controllingPlayer.avatarDescription.Description);
            // Passing the requester as recipient sends the packet to that gamer only;
            // ReliableInOrder makes the network layer deliver it and keep it in order with other
            // reliable packets.
            gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder, requester);
            // The flag is set only after SendData returns, so a request whose send throws stays
            // pending.
            RequestResponseComplete = true;
        }
    }
}
