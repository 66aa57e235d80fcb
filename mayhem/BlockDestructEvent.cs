/*
 * Times a block-destruction event. Update adds each frame's elapsed milliseconds to
 * DestructCounter, and IsReady reports true once the counter passes DestructDelay, which defaults
 * to 100. Reset restores every field so one instance can be reused.
 */
using Microsoft.Xna.Framework;
using TechCraftEngine.WorldEngine;
using TechCraftEngine.Particles;

namespace mayhem
{
    public class BlockDestructEvent : BlockEvent
    {
        public static float DEFAULT_DESTRUCT_DELAY = 100;
        public float DestructDelay = DEFAULT_DESTRUCT_DELAY;
        public float DestructCounter = 0;

        public bool isChainReaction = false;
        public bool byControllingPlayer = false;

        public void Reset()
        {
            isChainReaction = false;
            byControllingPlayer = false;
            DestructCounter = 0;
            DestructDelay = DEFAULT_DESTRUCT_DELAY;
            Position = Vector3.Zero;
        }


        public void Update(GameTime gametime)
        {
            DestructCounter += gametime.ElapsedGameTime.Milliseconds;
        }

        public bool IsReady()
        {
            // The test is strictly greater, so with the default delay a counter of exactly 100 is
            // not yet ready.
            return DestructCounter > DestructDelay;
        }


        public static BlockDestructEvent CreateEvent()
        {
            return new BlockDestructEvent();
        }

    }
}
