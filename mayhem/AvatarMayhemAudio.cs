/*
 * Defines the game's sound catalogue as shared static data and throttles how often repeatable
 * sounds may play. The integer constants 1, 2, 4 and 8 are distinct bits used as sound categories,
 * and each Audio clip is built from a content path and a second number. Clips are grouped into a
 * footstep queue and into menu and player contexts. The instance methods share one static
 * dictionary of Tweens: Init must run first to fill it, Update advances every timer each frame,
 * and canPlay reads and resets a timer.
 */
using System;
using System.Collections.Generic;
using com.dreamwagon.axe;
using Microsoft.Xna.Framework;

namespace mayhem
{
    public class AvatarMayhemAudio
    {
        /**
         * Sound Enums
         */
        public const int Environment = 1;
        /// <summary>
        /// Player is the category passed with gameplay sounds such as the throw sounds in
        /// PlayThrowSound.
        /// </summary>
        public const int Player = 2;
        public const int Menu = 4;
        public const int Music = 8;

        /**
         * Audio Files
         */
        public static readonly Audio MenuMove = new Audio("Audio\\Menu\\MenuMove", 500);
        public static readonly Audio MenuSelect = new Audio("Audio\\Menu\\Menu", 500);
        public static readonly Audio JetpackEngine = new Audio("Audio\\jetpack", 250);
        public static readonly Audio JetpackBeep = new Audio("Audio\\jetpack-beep", 250);
        public static readonly Audio JetpackExausted = new Audio("Audio\\jetpack-exausted", 250);
        public static readonly Audio Footstep1 = new Audio("Audio\\footstep1", 250);
        public static readonly Audio Footstep2 = new Audio("Audio\\footstep2", 250);
        public static readonly Audio Footstep3 = new Audio("Audio\\footstep3", 250);
        public static readonly Audio Footstep4 = new Audio("Audio\\footstep4", 250);
        public static readonly Audio Splat = new Audio("Audio\\splat", 250);
        public static readonly Audio Moltov = new Audio("Audio\\moltov", 250);
        public static readonly Audio Whoosh = new Audio("Audio\\whoosh", 250);
        public static readonly Audio Hammer = new Audio("Audio\\hammer", 500);
        public static readonly Audio SpaceBall = new Audio("Audio\\space-ball", 800);
        public static readonly Audio BombExplosion = new Audio("Audio\\bomb-explosion", 350);
        public static readonly Audio Rock = new Audio("Audio\\rock", 350);

        /**
         * Audio Queues
         */
        public static readonly AudioQueue FootstepsQueue = new AudioQueue(Footstep1, Footstep2, Footstep3, Footstep4);

        /**
         * Audio Contexts
         */
        public static readonly AudioContext ContextMenu = new AudioContext(MenuMove, MenuSelect);
        /// <summary>
        /// Holds the four footstep clips both individually and through FootstepsQueue.
        /// </summary>
        public static readonly AudioContext ContextPlayer = new AudioContext(JetpackEngine, JetpackBeep, JetpackExausted, Footstep1, Footstep2, Footstep3, Footstep4, FootstepsQueue, BombExplosion, SpaceBall, Splat, Hammer, Whoosh, Moltov,Rock);


        /**
         * Repeatable Sounds
         */
        private static Dictionary<RepeatableSounds,Tween> repeatLimits = new Dictionary<RepeatableSounds,Tween>();

        /// <summary>
        /// Because repeatLimits is static and filled with Add, a second call to Init, from this or
        /// any other instance, throws an ArgumentException for the duplicate key.
        /// </summary>
        public void Init()
        {
            /*
             * Repeatable Sounds Timing
             */
            repeatLimits.Add(RepeatableSounds.JetpackSound, new Tween(0.0f, 1.0f, 0.33f));
            // The three timers differ only in their third argument: 0.33, 0.34 and 0.99.
            repeatLimits.Add(RepeatableSounds.WalkingSound, new Tween(0.0f, 1.0f, 0.34f));
            repeatLimits.Add(RepeatableSounds.JetpackBeep, new Tween(0.0f, 1.0f, 0.99f));
        }

        /*
         * Update the avialable repeatable sounds
         */
        public void Update(GameTime gameTime)
        {
            // Only sounds registered in Init have timers, so only those are advanced here.
            foreach (Tween tween in repeatLimits.Values)
                tween.Update(gameTime);
        }        

        /**
         * Check to see if we can play a repeatable sound. Once it returns true. Reset the timer.
         */
        public bool canPlay(RepeatableSounds sound)
        {
            // The dictionary indexer throws a KeyNotFoundException for a sound that Init did not
            // register, or if Init has not run yet.
            if (repeatLimits[sound].IsComplete())
            {
                // Resetting closes the window again, so two calls in the same frame give true and
                // then false.
                repeatLimits[sound].Reset();
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void PlayThrowSound(PlayerEquipState equipState) {
            switch (equipState) {
                // Build plays nothing, Energy plays SpaceBall, and Bomb or any other state falls
                // through to Whoosh.
                case PlayerEquipState.Build:
                    break;
                case PlayerEquipState.Energy:
                    AudioManager.Play(AvatarMayhemAudio.SpaceBall, AvatarMayhemAudio.Player);
                    break;
                case PlayerEquipState.Bomb:
                default:
                    AudioManager.Play(AvatarMayhemAudio.Whoosh, AvatarMayhemAudio.Player);
                    break;
            }
        }
    }
}
