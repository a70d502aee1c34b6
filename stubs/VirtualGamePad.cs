// Stand-in for a real gamepad (a device): these machines have no gamepad, so this file makes
// virtual game controllers with SDL2's own virtual-joystick API, in the same SDL that MonoGame
// loaded. MonoGame's GamePad reads them like real pads; the game's code is unchanged.
//
// Pad one is attached by the module initializer below, before the game's first frame, and is
// PlayerIndex.One. Game.Dispose() calls SDL_Quit, which destroys the pads: call
// VirtualGamePad.Attach(n) again for a new Game. Attach(4) gives four pads for four players.
//
// A person drives pad one from the keyboard:
//
//   key                      pad
//   -----------------------  ------------------------------
//   Up/Down/Left/Right       d-pad and left stick
//   Enter                    Start
//   Space                    A
//   B                        B
//   X                        X
//   Y                        Y
//   Backspace                Back
//   Q                        LeftShoulder
//   E                        RightShoulder
//   Z                        LeftTrigger (fully pressed)
//   C                        RightTrigger (fully pressed)
//   I/K/J/L                  right stick up/down/left/right
//
// The keyboard writes to pad one only when the set of held keys above changes, and then sets
// every control in the table (sticks to -1, 0 or 1 per axis). So values that a test set stay
// until a key is pressed or released. VirtualGamePad.KeyboardEnabled = false turns it off.
//
// A test drives any pad through VirtualGamePad.Pad(index) (SetButton, Press, Release,
// SetLeftStick, SetRightStick, SetTriggers), then calls VirtualGamePad.Update() so that the
// next frame sees the values. Sticks use XNA's axes (+Y is up); triggers go from 0 to 1.
//
// Written from SDL2's documented API (SDL_joystick.h, SDL 2.24 and later).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public sealed class VirtualGamePad
    {
        public const int MaxPads = 4;

        /// <summary>When false, the keyboard does not drive pad one.</summary>
        public static bool KeyboardEnabled = true;

        // Index i is SDL_GameControllerButton i.
        private static readonly Buttons[] SdlButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight,
        };

        private static readonly Keys[] KeyTableKeys =
        {
            Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Enter, Keys.Space, Keys.B, Keys.X, Keys.Y,
            Keys.Back, Keys.Q, Keys.E, Keys.Z, Keys.C, Keys.I, Keys.K, Keys.J, Keys.L,
        };

        private static readonly Buttons[] KeyTableButtons =
        {
            Buttons.DPadUp | Buttons.LeftThumbstickUp, Buttons.DPadDown | Buttons.LeftThumbstickDown,
            Buttons.DPadLeft | Buttons.LeftThumbstickLeft, Buttons.DPadRight | Buttons.LeftThumbstickRight,
            Buttons.Start, Buttons.A, Buttons.B, Buttons.X, Buttons.Y,
            Buttons.Back, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger,
            Buttons.RightThumbstickUp, Buttons.RightThumbstickDown, Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight,
        };

        private static readonly VirtualGamePad[] pads = new VirtualGamePad[MaxPads];

        // SDL keeps only raw pointers to these: they live as long as the process.
        private static readonly UpdateCallback updateCallback = OnUpdate;
        private static readonly RumbleCallback rumbleCallback = OnRumble;
        private static readonly RumbleCallback rumbleTriggersCallback = OnRumbleTriggers;
        private static readonly IntPtr name = Marshal.StringToHGlobalAnsi("Virtual Game Pad");

        private IntPtr joystick;
        private int instanceId = -1;
        private Vector2 leftStick, rightStick;
        private float leftTrigger, rightTrigger;
        private Buttons lastKeyboard;

        private VirtualGamePad(int index)
        {
            Index = index;
        }

        /// <summary>0 for the first pad attached (PlayerIndex.One), up to 3.</summary>
        public int Index { get; }

        /// <summary>True while SDL has this pad (false after SDL_Quit, until Attach).</summary>
        public bool IsAttached
        {
            get { return joystick != IntPtr.Zero && SDL_JoystickFromInstanceID(instanceId) == joystick; }
        }

        /// <summary>Last vibration asked for through GamePad.SetVibration, 0 to 1.</summary>
        public float LeftMotor { get; private set; }

        public float RightMotor { get; private set; }

        /// <summary>The pad with this index (0 to 3), attached or not.</summary>
        public static VirtualGamePad Pad(int index)
        {
            if (index < 0 || index >= MaxPads)
                throw new ArgumentOutOfRangeException(nameof(index));
            if (pads[index] == null)
                pads[index] = new VirtualGamePad(index);
            return pads[index];
        }

        /// <summary>
        /// Makes sure pads 0 to count-1 are attached; pads already attached are kept, others are
        /// attached anew, released and centred. MonoGame gives them the next free PlayerIndex,
        /// at once if a Game is running, else at the Game's first frame.
        /// </summary>
        public static void Attach(int count = 1)
        {
            if (count < 1 || count > MaxPads)
                throw new ArgumentOutOfRangeException(nameof(count));
            if (SDL_WasInit(SDL_INIT_JOYSTICK) == 0 && SDL_InitSubSystem(SDL_INIT_JOYSTICK) < 0)
                throw new InvalidOperationException("SDL_InitSubSystem: " + SdlError());
            bool added = false;
            for (int i = 0; i < count; i++)
            {
                if (!Pad(i).IsAttached)
                {
                    Pad(i).AttachNew();
                    added = true;
                }
            }
            if (added && SDL_WasInit(SDL_INIT_GAMECONTROLLER) != 0)
                TellMonoGame();
        }

        /// <summary>Applies the values set since the last update (SDL_JoystickUpdate).</summary>
        public static void Update()
        {
            SDL_JoystickUpdate();
        }

        /// <summary>Presses or releases each button in the flags. Triggers go to 1 or 0, stick
        /// directions (LeftThumbstickLeft...) put that axis at -1/1 or 0.</summary>
        public void SetButton(Buttons buttons, bool down)
        {
            for (int i = 0; i < SdlButtons.Length; i++)
            {
                if ((buttons & SdlButtons[i]) != 0)
                    Check(SDL_JoystickSetVirtualButton(Live(), i, (byte)(down ? 1 : 0)));
            }
            float v = down ? 1f : 0f;
            if ((buttons & Buttons.LeftTrigger) != 0)
                SetTriggers(v, rightTrigger);
            if ((buttons & Buttons.RightTrigger) != 0)
                SetTriggers(leftTrigger, v);
            if ((buttons & Buttons.LeftThumbstickLeft) != 0)
                SetLeftStick(new Vector2(-v, leftStick.Y));
            if ((buttons & Buttons.LeftThumbstickRight) != 0)
                SetLeftStick(new Vector2(v, leftStick.Y));
            if ((buttons & Buttons.LeftThumbstickUp) != 0)
                SetLeftStick(new Vector2(leftStick.X, v));
            if ((buttons & Buttons.LeftThumbstickDown) != 0)
                SetLeftStick(new Vector2(leftStick.X, -v));
            if ((buttons & Buttons.RightThumbstickLeft) != 0)
                SetRightStick(new Vector2(-v, rightStick.Y));
            if ((buttons & Buttons.RightThumbstickRight) != 0)
                SetRightStick(new Vector2(v, rightStick.Y));
            if ((buttons & Buttons.RightThumbstickUp) != 0)
                SetRightStick(new Vector2(rightStick.X, v));
            if ((buttons & Buttons.RightThumbstickDown) != 0)
                SetRightStick(new Vector2(rightStick.X, -v));
        }

        public void Press(Buttons buttons)
        {
            SetButton(buttons, true);
        }

        public void Release(Buttons buttons)
        {
            SetButton(buttons, false);
        }

        /// <summary>X and Y from -1 to 1, +Y up as in XNA.</summary>
        public void SetLeftStick(Vector2 value)
        {
            leftStick = Vector2.Clamp(value, -Vector2.One, Vector2.One);
            Check(SDL_JoystickSetVirtualAxis(Live(), AXIS_LEFTX, StickAxis(leftStick.X)));
            Check(SDL_JoystickSetVirtualAxis(Live(), AXIS_LEFTY, StickAxis(-leftStick.Y)));
        }

        public void SetRightStick(Vector2 value)
        {
            rightStick = Vector2.Clamp(value, -Vector2.One, Vector2.One);
            Check(SDL_JoystickSetVirtualAxis(Live(), AXIS_RIGHTX, StickAxis(rightStick.X)));
            Check(SDL_JoystickSetVirtualAxis(Live(), AXIS_RIGHTY, StickAxis(-rightStick.Y)));
        }

        /// <summary>Each from 0 (released) to 1 (fully pressed).</summary>
        public void SetTriggers(float left, float right)
        {
            leftTrigger = MathHelper.Clamp(left, 0f, 1f);
            rightTrigger = MathHelper.Clamp(right, 0f, 1f);
            Check(SDL_JoystickSetVirtualAxis(Live(), AXIS_TRIGGERLEFT, TriggerAxis(leftTrigger)));
            Check(SDL_JoystickSetVirtualAxis(Live(), AXIS_TRIGGERRIGHT, TriggerAxis(rightTrigger)));
        }

        /// <summary>Releases every button and centres sticks and triggers.</summary>
        public void Reset()
        {
            for (int i = 0; i < SdlButtons.Length; i++)
                Check(SDL_JoystickSetVirtualButton(Live(), i, 0));
            SetLeftStick(Vector2.Zero);
            SetRightStick(Vector2.Zero);
            SetTriggers(0f, 0f);
        }

        private void AttachNew()
        {
            var desc = new VirtualJoystickDesc
            {
                version = SDL_VIRTUAL_JOYSTICK_DESC_VERSION,
                type = SDL_JOYSTICK_TYPE_GAMECONTROLLER,
                naxes = 6,
                nbuttons = 15,
                button_mask = 0x7FFF,
                axis_mask = 0x3F,
                name = name,
                userdata = (IntPtr)Index,
                Update = Marshal.GetFunctionPointerForDelegate(updateCallback),
                Rumble = Marshal.GetFunctionPointerForDelegate(rumbleCallback),
                RumbleTriggers = Marshal.GetFunctionPointerForDelegate(rumbleTriggersCallback),
            };
            int device = SDL_JoystickAttachVirtualEx(ref desc);
            if (device < 0)
                throw new InvalidOperationException("SDL_JoystickAttachVirtualEx: " + SdlError());
            joystick = SDL_JoystickOpen(device);
            if (joystick == IntPtr.Zero)
                throw new InvalidOperationException("SDL_JoystickOpen: " + SdlError());
            instanceId = SDL_JoystickInstanceID(joystick);
            lastKeyboard = 0;
            LeftMotor = RightMotor = 0f;
            Reset();
        }

        private void ReadKeyboard()
        {
            KeyboardState keys = Keyboard.GetState();
            Buttons held = 0;
            for (int i = 0; i < KeyTableKeys.Length; i++)
            {
                if (keys.IsKeyDown(KeyTableKeys[i]))
                    held |= KeyTableButtons[i];
            }
            if (held == lastKeyboard)
                return;
            lastKeyboard = held;

            for (int i = 0; i < SdlButtons.Length; i++)
                Check(SDL_JoystickSetVirtualButton(Live(), i, (byte)((held & SdlButtons[i]) != 0 ? 1 : 0)));
            SetTriggers(Has(held, Buttons.LeftTrigger), Has(held, Buttons.RightTrigger));
            SetLeftStick(new Vector2(
                Has(held, Buttons.LeftThumbstickRight) - Has(held, Buttons.LeftThumbstickLeft),
                Has(held, Buttons.LeftThumbstickUp) - Has(held, Buttons.LeftThumbstickDown)));
            SetRightStick(new Vector2(
                Has(held, Buttons.RightThumbstickRight) - Has(held, Buttons.RightThumbstickLeft),
                Has(held, Buttons.RightThumbstickUp) - Has(held, Buttons.RightThumbstickDown)));
        }

        private static float Has(Buttons held, Buttons button)
        {
            return (held & button) != 0 ? 1f : 0f;
        }

        // SDL's axis runs from -32768 to 32767; MonoGame divides by the same numbers.
        private static short StickAxis(float value)
        {
            return (short)Math.Round(value < 0f ? value * 32768f : value * 32767f);
        }

        // A trigger rests at -32768 and is fully pressed at 32767.
        private static short TriggerAxis(float value)
        {
            return (short)Math.Round(-32768f + value * 65535f);
        }

        // The joystick, checked first: after SDL_Quit the old pointer is freed memory.
        private IntPtr Live()
        {
            if (!IsAttached)
                throw new InvalidOperationException("Virtual pad " + Index + " is not attached: call VirtualGamePad.Attach(" + (Index + 1) + ")");
            return joystick;
        }

        private void Check(int result)
        {
            if (result < 0)
                throw new InvalidOperationException("Virtual pad " + Index + ": " + SdlError());
        }

        private static string SdlError()
        {
            return Marshal.PtrToStringAnsi(SDL_GetError());
        }

        // ---- SDL callbacks: called on the game's thread from SDL_JoystickUpdate / SDL_PumpEvents.
        // An exception must not cross back into SDL: it would end the process.

        private static void OnUpdate(IntPtr userdata)
        {
            try
            {
                if ((int)userdata == 0 && KeyboardEnabled && pads[0] != null)
                    pads[0].ReadKeyboard();
            }
            catch (Exception e)
            {
                KeyboardEnabled = false;
                Console.Error.WriteLine("VirtualGamePad: keyboard driving turned off: " + e.Message);
            }
        }

        private static int OnRumble(IntPtr userdata, ushort low, ushort high)
        {
            try
            {
                VirtualGamePad pad = pads[(int)userdata];
                pad.LeftMotor = low / 65535f;
                pad.RightMotor = high / 65535f;
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private static int OnRumbleTriggers(IntPtr userdata, ushort left, ushort right)
        {
            return 0;
        }

        // ---- Attaching pad one before the game's first frame.

        [ModuleInitializer]
        internal static void AttachAtStart()
        {
            try
            {
                NativeLibrary.SetDllImportResolver(typeof(VirtualGamePad).Assembly, ResolveSdl);
            }
            catch (InvalidOperationException)
            {
                // This assembly has a resolver already: the default lookup by name stays.
            }
            try
            {
                Attach(1);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("VirtualGamePad: no pad attached: " + e.Message);
            }
        }

        // A Game is running (MonoGame started SDL's game controllers). MonoGame picks up new pads
        // when its event loop sees SDL_JOYDEVICEADDED, but RunOneFrame() pumps events only on its
        // first call: so make here the call that its event loop makes for that event, the
        // internal Joystick.AddDevices(). It skips the pads it has already, so the event, when
        // Run() handles it later, changes nothing. Before the first frame the event does it all.
        private static void TellMonoGame()
        {
            MethodInfo addDevices = typeof(Joystick).GetMethod("AddDevices", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            addDevices?.Invoke(null, null);
        }

        // Gives the P/Invokes below the very SDL library MonoGame loaded: on aarch64 the system's
        // libSDL2-2.0.so.0, on x86_64 (and Windows, macOS) the one from MonoGame's NuGet package.
        // MonoGame keeps its handle in the internal static field Sdl.NativeLibrary.
        private static IntPtr ResolveSdl(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
        {
            if (libraryName != SdlLibrary)
                return IntPtr.Zero;
            try
            {
                FieldInfo field = typeof(Game).Assembly.GetType("Sdl")?.GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null && field.GetValue(null) is IntPtr handle)
                    return handle;
            }
            catch (Exception)
            {
            }
            return IntPtr.Zero;
        }

        // ---- SDL2 (SDL_joystick.h)

        private const string SdlLibrary = "libSDL2-2.0.so.0";
        private const uint SDL_INIT_JOYSTICK = 0x00000200;
        private const uint SDL_INIT_GAMECONTROLLER = 0x00002000;
        private const ushort SDL_VIRTUAL_JOYSTICK_DESC_VERSION = 1;
        private const ushort SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;
        private const int AXIS_LEFTX = 0, AXIS_LEFTY = 1, AXIS_RIGHTX = 2, AXIS_RIGHTY = 3;
        private const int AXIS_TRIGGERLEFT = 4, AXIS_TRIGGERRIGHT = 5;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void UpdateCallback(IntPtr userdata);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int RumbleCallback(IntPtr userdata, ushort low, ushort high);

        // SDL_VirtualJoystickDesc, the same in every SDL2 from 2.24 on (2.26 on Debian 12,
        // 2.32 in MonoGame's package): 88 bytes on 64-bit.
        [StructLayout(LayoutKind.Sequential)]
        private struct VirtualJoystickDesc
        {
            public ushort version;
            public ushort type;
            public ushort naxes;
            public ushort nbuttons;
            public ushort nhats;
            public ushort vendor_id;
            public ushort product_id;
            public ushort padding;
            public uint button_mask;
            public uint axis_mask;
            public IntPtr name;
            public IntPtr userdata;
            public IntPtr Update;
            public IntPtr SetPlayerIndex;
            public IntPtr Rumble;
            public IntPtr RumbleTriggers;
            public IntPtr SetLED;
            public IntPtr SendEffect;
        }

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint SDL_WasInit(uint flags);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_InitSubSystem(uint flags);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SDL_GetError();

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickInstanceID(IntPtr joystick);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SDL_JoystickFromInstanceID(int instanceId);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SDL_JoystickUpdate();
    }
}
