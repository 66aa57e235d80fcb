/*
 * Manages block placement and timed, cascading block removal in the voxel world. Build places a
 * block at once and, in online play, queues a pooled build event that Update frees after it has
 * been marked IsNetworkWritten. Destruct queues a pooled, delayed destruct event. Update ticks
 * each event, removes the block when it is ready, then calls CheckBlockSupport, which may call
 * Destruct again with a random delay, so a collapse spreads over several frames. Objects in both
 * event lists come from the game's pools and are returned to them when they leave the lists.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace mayhem
{
    public class BlockManager
    {
        
        public List<BlockEvent> allSessionBlockEvents = new List<BlockEvent>();

        public List<BlockBuildEvent> networkBlockBuildEventToRemove = new List<BlockBuildEvent>();
        /// <summary>
        /// Build events waiting to be sent. An entry stays here until its IsNetworkWritten flag is
        /// set, then Update returns it to BlockBuildPool.
        /// </summary>
        public List<BlockBuildEvent> networkBlockBuildEventQueue = new List<BlockBuildEvent>();

        public List<BlockDestructEvent> blockDestructEvents = new List<BlockDestructEvent>();
        /// <summary>
        /// Scratch list filled during Update, so ready events are dropped after the index loop
        /// ends. Removing them inside that loop would shift later entries and skip one.
        /// </summary>
        private List<BlockDestructEvent> blockDestructEventsToRemove = new List<BlockDestructEvent>();

        /// <summary>
        /// Reused test point for CheckBlockSupport, so no new Vector3 is made per call. Vector3 is
        /// a struct, so Destruct gets its own copy when the point is passed on.
        /// </summary>
        private Vector3 blockTest = new Vector3();

        public static Random random = new Random();

        public void Reset()
        {
            allSessionBlockEvents.Clear();            
            networkBlockBuildEventQueue.Clear();
            blockDestructEvents.Clear();
            blockDestructEventsToRemove.Clear();
        }
               
        public void Build(Vector3 position, int type, TechCraftEngine.WorldEngine.World blockWorld, bool writeToNetworkIfOnline)
        {
            // The int casts truncate toward zero, so 3.7 becomes 3 and -0.5 becomes 0.
            blockWorld.AddBlock((int)position.X, (int)position.Y, (int)position.Z, (TechCraftEngine.WorldEngine.BlockType)type);
            com.dreamwagon.axe.AudioManager.Play(AvatarMayhemAudio.Hammer, AvatarMayhemAudio.Player);
            // Next excludes its upper bound, so 2 to 7 particles spawn, each at a randomly chosen
            // entry of Constants.Offsets.
            int repeat = random.Next(2, 8);
            int len = Constants.Offsets.Length;
            for (int i = 0; i < repeat; i++)
            {
                ParticleSystemManager.particleSystems[ParticleSystemType.DarkBeamIn].AddParticle(position, Constants.Offsets[random.Next(len)]);

            }
            if (writeToNetworkIfOnline && AvatarMayhemGame.getInstance().onlinePlay)
            {
                // The event comes from the game's pool and goes back to it in Update once it has
                // been written. IsNetworkWritten starts false, so Update keeps the event queued
                // until then.
                BlockBuildEvent blockBuildEvent = AvatarMayhemGame.getInstance().BlockBuildPool.alloc();
                blockBuildEvent.Position.X = position.X;
                blockBuildEvent.Position.Y = position.Y;
                blockBuildEvent.Position.Z = position.Z;
                blockBuildEvent.BlockType = type;
                blockBuildEvent.IsNetworkWritten = false;
                networkBlockBuildEventQueue.Add(blockBuildEvent);                
            }            
        }

        public void Destruct(Vector3 position, TechCraftEngine.WorldEngine.World blockWorld, bool byControllingPlayer)
        {
            // Direct destruction: there is no delay and it is not part of a chain, so the
            // CheckBlockSupport calls that follow its removal run the random neighbour test.
            Destruct(position, 0, blockWorld, false, byControllingPlayer);
        }

        public void Destruct(Vector3 position, float delay, TechCraftEngine.WorldEngine.World blockWorld, bool isChainReaction, bool byControllingPlayer)
        {
            // Only solid blocks inside the build bounds are queued, and this is what ends a chain:
            // an empty or out-of-bounds cell adds no event. The particle burst below runs either
            // way.
            if (blockWorld.SolidAtPoint(position) && CheckSafe(position))
            {
                BlockDestructEvent blockDestructEvent = AvatarMayhemGame.getInstance().BlockDestructPool.alloc();
                blockDestructEvent.Position = position;
                blockDestructEvent.DestructDelay = delay;
                blockDestructEvent.isChainReaction = isChainReaction;
                blockDestructEvent.byControllingPlayer = byControllingPlayer;                  
                blockDestructEvents.Add(blockDestructEvent);
                if (byControllingPlayer)
                {
                    // The score counts queued blocks, so chain-reaction removals that carry
                    // byControllingPlayer also raise it.
                    AvatarMayhemGame.controllingPlayer.destructionScore++;
                }
            }
            // This gives 3 to 9 iterations, and each one adds one particle to both the beam system
            // and the flame system.
            int repeat = random.Next(3, 10);
            int len = Constants.Offsets.Length;

            for (int i = 0; i < repeat; i++)
            {

                ParticleSystemManager.particleSystems[ParticleSystemType.DarkBeamIn].AddParticle(position, Constants.Offsets[random.Next(len)]);
                ParticleSystemManager.particleSystems[ParticleSystemType.MoltovFlame].AddParticle(position, Constants.Offsets[random.Next(len)]);

            }

        }


        public void Update(GameTime gametime, TechCraftEngine.WorldEngine.World blockWorld)
        {
            blockDestructEventsToRemove.Clear();
            networkBlockBuildEventToRemove.Clear();
            // Count is read on each pass, so events that CheckBlockSupport appends during this
            // loop are also ticked in the same frame.
            for (int i = 0; i < blockDestructEvents.Count; i++)
            {
                blockDestructEvents[i].Update(gametime);
                if (blockDestructEvents[i].IsReady())
                {
                    blockWorld.RemoveBlock((int)blockDestructEvents[i].Position.X, (int)blockDestructEvents[i].Position.Y, (int)blockDestructEvents[i].Position.Z);
                    blockDestructEventsToRemove.Add(blockDestructEvents[i]);
                    // Direction 1 tests the cell directly above the removed block. Direction 0
                    // tests the removed block's own cell.
                    CheckBlockSupport(blockWorld, blockDestructEvents[i].Position, 1, blockDestructEvents[i].isChainReaction, blockDestructEvents[i].byControllingPlayer);
                    CheckBlockSupport(blockWorld, blockDestructEvents[i].Position, 0, blockDestructEvents[i].isChainReaction, blockDestructEvents[i].byControllingPlayer);
                }
            }

            for (int i = 0; i < blockDestructEventsToRemove.Count; i++)
            {
                // The event is reset before it returns to the pool, so the next alloc starts
                // clean. It leaves blockDestructEvents before free, so the pool does not hand out
                // an object that is still listed.
                blockDestructEventsToRemove[i].Reset();
                blockDestructEvents.Remove(blockDestructEventsToRemove[i]);                
                AvatarMayhemGame.getInstance().BlockDestructPool.free(blockDestructEventsToRemove[i]);
            }

            for (int i = 0; i < networkBlockBuildEventQueue.Count; i++)
            {
                if (networkBlockBuildEventQueue[i].IsNetworkWritten)
                {
                    networkBlockBuildEventToRemove.Add(networkBlockBuildEventQueue[i]);
                }
            }

            for (int i = 0; i < networkBlockBuildEventToRemove.Count; i++)
            {
                networkBlockBuildEventQueue.Remove(networkBlockBuildEventToRemove[i]);
                AvatarMayhemGame.getInstance().BlockBuildPool.free(networkBlockBuildEventToRemove[i]);
            }
        }

        /// <summary>
        /// Decides whether the cell at position, offset on Y by supportDirection, falls. A chain
        /// call always tries to destruct it. Otherwise 0 to 4 of the first adjacentOffsets are
        /// probed, and any solid neighbour keeps the block. For example, checks of 2 probes offsets
        /// 0 and 1, while checks of 0 probes nothing and the block falls.
        /// </summary>
        public void CheckBlockSupport(TechCraftEngine.WorldEngine.World blockWorld, Vector3 position, int supportDirection, bool chainReact, bool byControllingPlayer)
        {
            blockTest.X = position.X;
            blockTest.Y = position.Y + supportDirection;
            blockTest.Z = position.Z;
            // The guard uses the source position, not blockTest, so no test happens above a
            // removal at WORLD_BUILD_MAX_Y. Destruct's CheckSafe still bounds blockTest.
            if (position.Y < Constants.WORLD_BUILD_MAX_Y)
            {
                bool willDestruct = false;
                if (!chainReact)
                {
                    int checks = random.Next(0, 5);
                    for (int i = 0; i < checks; i++)
                    {
                        if (blockWorld.SolidAtPoint(blockTest + Constants.adjacentOffsets[i]))
                        {
                            willDestruct = true;
                            break;
                        }
                    }
                }
                if (!willDestruct)
                {                    
                    // The delay is 100 plus 32 to 169, so 132 to 269, in whatever units
                    // BlockDestructEvent.Update counts. The new event is flagged as a chain
                    // reaction, so its own support check skips the neighbour test, and a column
                    // keeps collapsing upward until it reaches a non-solid cell.
                    Destruct(blockTest, 100 + random.Next(32, 170), blockWorld, true, byControllingPlayer);                    
                }
            }
        }

        public bool CheckSafe(Vector3 position)
        {
            // The bounds are inclusive: 0 and the MAX values pass, while -0.1 fails.
            return position.X >= 0 && position.Y >= 0 && position.Z >= 0 && (position.X <= Constants.WORLD_BUILD_MAX_XZ) && (position.Y <= Constants.WORLD_BUILD_MAX_Y) && (position.Z <= Constants.WORLD_BUILD_MAX_XZ);
        }
    }
}
