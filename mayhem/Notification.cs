/*
 * Animates a text message that bounces upward from y 750 to y 480 over 1.9 seconds at a fixed x of
 * 640. After that it fades its text and outline alpha from 255 to 10 over 0.7 seconds. Update
 * drives both tweens and copies their values into Position and the colours. Reset rewinds the
 * tweens so that one instance can be shown again.
 */
using System.Text;
using com.dreamwagon.axe;
using Microsoft.Xna.Framework;

namespace mayhem
{
    public class Notification
    {
        private const float x = 640;
        private const float startPositionY = 750;
        private const float endPositionY = 480;
        private const float startAlpha = 255;
        private const float endAlpha = 10;

        private const float moveTimeSeconds = 1.9f;
        private const float fadeTimeSeconds = 0.7f;

        public Tween moveTween = new Tween(startPositionY, endPositionY, moveTimeSeconds, new Function(Function.TinyBounce));
        public Tween alphaTween = new Tween(startAlpha, endAlpha, fadeTimeSeconds);

        /// <summary>
        /// Capacity and maximum capacity are both 64, so appending past 64 characters throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public StringBuilder message = new StringBuilder(64,64);

        public Color color = new Color(255, 255, 255, 255);
        public Color outline = new Color(0, 0, 0, 255);

        public Vector2 Position = new Vector2(x, startPositionY);


         
        public void Reset()
        {
            moveTween.Reset();
            alphaTween.Reset();
            color.A = 255;
            outline.A = 255;

            Position.Y = startPositionY;
        }

        public bool IsCompleted()
        {
            // Only the fade is checked, because it starts only after the move has ended.
            return alphaTween.IsComplete();
        }

        public void Update(GameTime gameTime) 
        {
            moveTween.Update(gameTime);
            if (moveTween.IsComplete())  // move it up, and then fade it out.
                alphaTween.Update(gameTime);

            color.A = (byte) alphaTween.Value;
            outline.A = (byte)alphaTween.Value;

            Position.Y = moveTween.Value;
         }

        public static Notification Create()
        {
            return new Notification();
        }



    }
}
