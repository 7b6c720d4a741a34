// Stand-in for a gamepad, for machines that have none: a virtual joystick of SDL2 (the library
// MonoGame reads pads through), attached as a game controller. MonoGame sees it as a real pad,
// so GamePad.GetState and the game's own code run unchanged. The first pad attached is
// PlayerIndex.One. Make it after the Game (which starts SDL); the game's loop must run for
// MonoGame to see it arrive or leave.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace FishRacer
{
    public class VirtualGamePad
    {
        const string SdlLibrary = "libSDL2-2.0.so.0";

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(SdlLibrary)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SdlLibrary)]
        static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickInstanceID(IntPtr joystick);
        [DllImport(SdlLibrary)]
        static extern int SDL_NumJoysticks();
        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickGetDeviceInstanceID(int deviceIndex);
        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        const int GameControllerType = 1;
        const int AxisCount = 6;
        const int ButtonCount = 15;

        IntPtr joystick;

        public VirtualGamePad()
        {
            PlugIn();
        }

        public bool IsPluggedIn
        {
            get { return joystick != IntPtr.Zero; }
        }

        public void PlugIn()
        {
            if (IsPluggedIn)
                return;
            int deviceIndex = SDL_JoystickAttachVirtual(GameControllerType, AxisCount, ButtonCount, 0);
            if (deviceIndex < 0)
                throw new InvalidOperationException("SDL could not attach a virtual joystick");
            joystick = SDL_JoystickOpen(deviceIndex);
        }

        public void Unplug()
        {
            if (!IsPluggedIn)
                return;
            int instance = SDL_JoystickInstanceID(joystick);
            // Device indexes shift as pads come and go, so look this pad's index up now.
            for (int i = 0; i < SDL_NumJoysticks(); ++i)
            {
                if (SDL_JoystickGetDeviceInstanceID(i) == instance)
                {
                    SDL_JoystickDetachVirtual(i);
                    break;
                }
            }
            SDL_JoystickClose(joystick);
            joystick = IntPtr.Zero;
        }

        /// <summary>
        /// Left thumbstick, each axis from -1 to 1, with Y positive when pushed up as in XNA.
        /// </summary>
        public void SetLeftStick(float x, float y)
        {
            // SDL's Y axis grows downward.
            SDL_JoystickSetVirtualAxis(joystick, 0, ToAxis(x));
            SDL_JoystickSetVirtualAxis(joystick, 1, ToAxis(-y));
        }

        public void SetButton(Buttons button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, ToSdlButton(button), (byte)(down ? 1 : 0));
        }

        static short ToAxis(float value)
        {
            return (short)(Math.Clamp(value, -1f, 1f) * short.MaxValue);
        }

        // SDL_GameControllerButton numbers of the buttons the game reads.
        static int ToSdlButton(Buttons button)
        {
            switch (button)
            {
                case Buttons.A: return 0;
                case Buttons.B: return 1;
                case Buttons.X: return 2;
                case Buttons.Y: return 3;
                case Buttons.Back: return 4;
                case Buttons.Start: return 6;
                case Buttons.DPadLeft: return 13;
                case Buttons.DPadRight: return 14;
            }
            throw new ArgumentException("the game reads no such button: " + button);
        }
    }
}
