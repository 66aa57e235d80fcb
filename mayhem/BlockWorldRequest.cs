/*
 * Answers a block-world request in two stages: a host sends the world-generation seed to the
 * requester and moves the request to the sync stage, which only marks the response complete.
 */
using Microsoft.Xna.Framework.Net;

namespace mayhem
{
    class BlockWorldRequest : Request
    {

        public BlockWorldRequest(RequestType requestType, NetworkGamer requester) : base(requestType, requester) { }

        public override void writeResponse(LocalNetworkGamer gamer, PacketWriter packetWriter)
        {
            if (requestType == RequestType.BlockWorldSeed)
            {
                if (gamer.IsHost)
                {
                    packetWriter.Write(Constants.BLOCK_WORLD_SEED);
                    // The seed follows the BLOCK_WORLD_SEED marker in the same packet, and the
                    // packet goes only to the requester, reliably and in order.
                    packetWriter.Write(AvatarMayhemGame.getInstance().WorldGenSeed);
                    gamer.SendData(packetWriter, SendDataOptions.Reliable | SendDataOptions.InOrder, requester);
                    // With the type switched to sync, the next call takes the second branch and
                    // finishes the request instead of resending the seed.
                    requestType = RequestType.BlockWorldSync;
                }
                else
                {
                    // A non-host never sends the seed, so its response is complete at once.
                    RequestResponseComplete = true;
                }
            }
            else if (requestType == RequestType.BlockWorldSync)
            {
                RequestResponseComplete = true;
            }
        }

    }
}
