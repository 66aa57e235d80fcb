// Stand-in for a game pad, a device these machines lack: an SDL virtual game controller that
// MonoGame's GamePad reports as a connected pad, driven from keys. Of these keys, the editor also
// reads Up, Down and Escape itself, and the game Enter.
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework.Input;

namespace TechCraftEngine
{
    internal class VirtualGamePad
    {
        private const string Sdl = "libSDL2-2.0.so.0";
        private const int GameControllerType = 1, Axes = 6, Buttons = 15;
        private const short AxisMin = -32768, AxisMax = 32767;

        [DllImport(Sdl)] private static extern int SDL_NumJoysticks();
        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern Guid SDL_JoystickGetDeviceGUID(int deviceIndex);
        [DllImport(Sdl)] private static extern void SDL_JoystickGetGUIDString(Guid guid, byte[] text, int size);
        [DllImport(Sdl)] private static extern int SDL_GameControllerAddMapping(string mapping);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        /// <summary>SDL's controller button order: A, B, X, Y, Back, Guide, Start, sticks, shoulders, D-pad.</summary>
        private static readonly Keys[] ButtonKeys =
        {
            Keys.Space, Keys.B, Keys.X, Keys.Y, Keys.Escape, Keys.None, Keys.Enter, Keys.None, Keys.None,
            Keys.Q, Keys.E, Keys.Up, Keys.Down, Keys.Left, Keys.Right,
        };

        private readonly IntPtr joystick;

        private VirtualGamePad(IntPtr joystick) { this.joystick = joystick; }

        /// <summary>Attaches the virtual pad when SDL sees no controller; null if none is needed or SDL refuses.</summary>
        public static VirtualGamePad AttachIfNoController()
        {
            try
            {
                if (SDL_NumJoysticks() > 0) return null;
                int index = SDL_JoystickAttachVirtual(GameControllerType, Axes, Buttons, 0);
                if (index < 0) return null;
                byte[] guid = new byte[33];
                SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), guid, guid.Length);
                SDL_GameControllerAddMapping(Encoding.ASCII.GetString(guid, 0, 32) + ",Virtual Pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,"
                    + "leftstick:b7,rightstick:b8,leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,"
                    + "leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,");
                IntPtr joystick = SDL_JoystickOpen(index);
                return joystick == IntPtr.Zero ? null : new VirtualGamePad(joystick);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return null;
            }
        }

        private static short Axis(KeyboardState keys, Keys negative, Keys positive)
        {
            return keys.IsKeyDown(negative) ? AxisMin : keys.IsKeyDown(positive) ? AxisMax : (short)0;
        }

        /// <summary>Sticks: I/J/K/L left, T/F/G/H right; triggers: U left, O right.</summary>
        public void Update(KeyboardState keys)
        {
            SDL_JoystickSetVirtualAxis(joystick, 0, Axis(keys, Keys.J, Keys.L));
            SDL_JoystickSetVirtualAxis(joystick, 1, Axis(keys, Keys.I, Keys.K));
            SDL_JoystickSetVirtualAxis(joystick, 2, Axis(keys, Keys.F, Keys.H));
            SDL_JoystickSetVirtualAxis(joystick, 3, Axis(keys, Keys.T, Keys.G));
            SDL_JoystickSetVirtualAxis(joystick, 4, keys.IsKeyDown(Keys.U) ? AxisMax : AxisMin);
            SDL_JoystickSetVirtualAxis(joystick, 5, keys.IsKeyDown(Keys.O) ? AxisMax : AxisMin);
            for (int i = 0; i < Buttons; i++)
                SDL_JoystickSetVirtualButton(joystick, i, (byte)(ButtonKeys[i] != Keys.None && keys.IsKeyDown(ButtonKeys[i]) ? 1 : 0));
        }
    }
}
