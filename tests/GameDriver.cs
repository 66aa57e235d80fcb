using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using mayhem;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the game one frame at a time, as its run loop would: SDL's events first (the keys a
    /// person presses), then one tick. Keys reach the game through SDL, so they drive the game
    /// pad the way they do in a run.
    /// </summary>
    public static class GameDriver
    {
        private const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] private static extern int SDL_PushEvent(byte[] sdlEvent);
        [DllImport(Sdl)] private static extern uint SDL_GetWindowID(IntPtr window);

        private static readonly object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        private static readonly MethodInfo pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);

        internal static AvatarMayhemGame Game { get { return AvatarMayhemGame.getInstance(); } }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                pumpEvents.Invoke(platform, null);
                Game.RunOneFrame();
            }
        }

        private static void Push(uint type, Action<byte[]> fill)
        {
            byte[] sdlEvent = new byte[56];
            BitConverter.GetBytes(type).CopyTo(sdlEvent, 0);
            BitConverter.GetBytes(SDL_GetWindowID(Game.Window.Handle)).CopyTo(sdlEvent, 8);
            fill(sdlEvent);
            SDL_PushEvent(sdlEvent);
        }

        /// <summary>The window gains focus, so the game is active and reads input.</summary>
        public static void Focus()
        {
            Push(0x200, e => e[12] = 12);
        }

        private static int KeyCode(Keys key)
        {
            switch (key)
            {
                case Keys.Enter: return 13;
                case Keys.Escape: return 27;
                case Keys.Right: return 0x4000004F;
                case Keys.Left: return 0x40000050;
                case Keys.Down: return 0x40000051;
                case Keys.Up: return 0x40000052;
                default: return key >= Keys.A && key <= Keys.Z ? (int)key + 32 : (int)key;
            }
        }

        public static void KeyDown(Keys key) { Push(0x300, e => { e[12] = 1; BitConverter.GetBytes(KeyCode(key)).CopyTo(e, 20); }); }

        public static void KeyUp(Keys key) { Push(0x301, e => BitConverter.GetBytes(KeyCode(key)).CopyTo(e, 20)); }

        /// <summary>Presses and releases a key, with frames for the pad to follow it.</summary>
        public static void Press(Keys key)
        {
            KeyDown(key);
            Frames(3);
            KeyUp(key);
            Frames(3);
        }

        /// <summary>Holds a key for the given number of frames.</summary>
        public static void Hold(Keys key, int frames)
        {
            KeyDown(key);
            Frames(frames);
            KeyUp(key);
            Frames(3);
        }
    }

    /// <summary>The one game of the test run, started and focused, past its first frames.</summary>
    public class GameFixture
    {
        public GameFixture()
        {
            GameDriver.Frames(1);
            GameDriver.Focus();
            GameDriver.Frames(3);
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
