// Stand-in for the Input System's controls, devices and InputSystem statics (not Unity's code): a keyboard and a mouse are present, a gamepad once a typed key names one; layouts know their base layouts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal readonly List<string> m_Usages = new List<string>();
        public string name { get; internal set; } = "";
        public InputDevice device { get; internal set; }
        public InputControl parent { get; internal set; }
        public string layout { get; internal set; } = "";
        public IReadOnlyList<string> usages => m_Usages;
        public string path => parent == null ? "/" + name : parent.path + "/" + name;
        public override string ToString() => layout + ":" + path;
    }

    namespace Controls
    {
        public class ButtonControl : InputControl
        {
            public bool isPressed { get; set; }
        }
        public class KeyControl : ButtonControl { }
    }

    public class InputDevice : InputControl
    {
        readonly List<InputControl> m_Controls = new List<InputControl>();
        public IReadOnlyList<InputControl> allControls => m_Controls;
        public bool added { get; internal set; }

        protected T Control<T>(string name, params string[] usages) where T : InputControl, new()
        {
            var c = new T { name = name, device = this, parent = this, layout = typeof(T) == typeof(KeyControl) ? "Key" : "Button" };
            c.m_Usages.AddRange(usages);
            m_Controls.Add(c);
            return c;
        }

        /// <summary>The named control, made on first use (for paths like "/Keyboard/space").</summary>
        public InputControl GetChildControl(string controlName)
        {
            // An unknown name adds a new button control to the device here, whereas the Input
            // System's GetChildControl throws KeyNotFoundException.
            var c = m_Controls.FirstOrDefault(x => string.Equals(x.name, controlName, StringComparison.OrdinalIgnoreCase));
            return c ?? Control<ButtonControl>(controlName);
        }
    }

    public class Keyboard : InputDevice
    {
        static Keyboard s_Current;
        public static Keyboard current { get { InputSystem.Init(); return s_Current; } internal set => s_Current = value; }
        public KeyControl upArrowKey { get; }
        public KeyControl downArrowKey { get; }
        public KeyControl leftArrowKey { get; }
        public KeyControl rightArrowKey { get; }
        public KeyControl enterKey { get; }
        public KeyControl escapeKey { get; }
        public KeyControl spaceKey { get; }
        public Keyboard()
        {
            layout = name = "Keyboard";
            enterKey = Control<KeyControl>("enter", "Submit");
            escapeKey = Control<KeyControl>("escape", "Back", "Cancel");
            spaceKey = Control<KeyControl>("space");
            upArrowKey = Control<KeyControl>("upArrow");
            downArrowKey = Control<KeyControl>("downArrow");
            leftArrowKey = Control<KeyControl>("leftArrow");
            rightArrowKey = Control<KeyControl>("rightArrow");
        }
    }

    public class Mouse : InputDevice
    {
        static Mouse s_Current;
        public static Mouse current { get { InputSystem.Init(); return s_Current; } internal set => s_Current = value; }
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public Mouse()
        {
            layout = name = "Mouse";
            leftButton = Control<ButtonControl>("leftButton", "PrimaryAction");
            rightButton = Control<ButtonControl>("rightButton", "SecondaryAction");
        }
    }

    public class Gamepad : InputDevice
    {
        static Gamepad s_Current;
        public static Gamepad current { get { InputSystem.Init(); return s_Current; } internal set => s_Current = value; }
        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }
        public Gamepad()
        {
            layout = name = GetType() == typeof(Gamepad) ? "Gamepad" : GetType().Name;
            buttonSouth = Control<ButtonControl>("buttonSouth", "PrimaryAction", "Submit");
            buttonEast = Control<ButtonControl>("buttonEast", "Back", "Cancel");
            buttonWest = Control<ButtonControl>("buttonWest", "SecondaryAction");
            buttonNorth = Control<ButtonControl>("buttonNorth");
            startButton = Control<ButtonControl>("start", "Menu");
            selectButton = Control<ButtonControl>("select");
        }
        /// <summary>Sets the rumble motors; prints the speeds when they change (nothing rumbles here).</summary>
        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            if (lowFrequency != lowFrequencyMotorSpeed || highFrequency != highFrequencyMotorSpeed)
                Console.WriteLine(FormattableString.Invariant($"> gamepad motors: {lowFrequency}, {highFrequency}"));
            lowFrequencyMotorSpeed = lowFrequency; highFrequencyMotorSpeed = highFrequency;
        }
    }

    namespace Switch
    {
        public class SwitchProControllerHID : Gamepad { }
    }

    public static class InputSystem
    {
        static readonly List<InputDevice> m_Devices = new List<InputDevice>();

        // Layout -> base layout, for the layouts the game asks about.
        static readonly Dictionary<string, string> baseLayouts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "DualShockGamepad", "Gamepad" }, { "DualShock3GamepadHID", "DualShockGamepad" }, { "DualShock4GamepadHID", "DualShockGamepad" },
            { "DualSenseGamepadHID", "DualShockGamepad" }, { "SwitchProControllerHID", "Gamepad" }, { "XInputController", "Gamepad" },
            { "XInputControllerWindows", "XInputController" },
        };

        static InputSystem()
        {
            // A keyboard and a mouse are added once and never removed, so they are present on
            // every run whatever hardware exists, whereas the Input System adds devices only as
            // they are found.
            AddDevice(new Keyboard());
            AddDevice(new Mouse());
            // A new run (a test) starts with no gamepad plugged in.
            EngineLoop.Resetting += () => { m_Devices.RemoveAll(d => d is Gamepad); Gamepad.current = null; };
        }

        internal static void Init() { }

        /// <summary>A typed key naming a gamepad control ("&lt;Gamepad&gt;/deleteButton") is input from a gamepad: one is plugged in on first use and is the current gamepad.</summary>
        internal static void Use(string path)
        {
            if (path.StartsWith("<Gamepad>/", StringComparison.OrdinalIgnoreCase) && Gamepad.current == null) AddDevice(new Gamepad());
        }


        static TDevice AddDevice<TDevice>(TDevice d) where TDevice : InputDevice
        {
            m_Devices.Add(d);
            d.added = true;
            if (d is Keyboard k) Keyboard.current = k;
            if (d is Mouse m) Mouse.current = m;
            if (d is Gamepad g) Gamepad.current = g;
            return d;
        }


        /// <summary>True if the first layout is the second or is built on it (e.g. "DualShock4GamepadHID" on "Gamepad").</summary>
        public static bool IsFirstLayoutBasedOnSecond(string firstLayoutName, string secondLayoutName)
        {
            // Null or empty names give false here, whereas the Input System throws
            // ArgumentNullException, and only layouts in baseLayouts have a base, so any other
            // name matches only itself.
            if (string.IsNullOrEmpty(firstLayoutName) || string.IsNullOrEmpty(secondLayoutName)) return false;
            for (string l = firstLayoutName; l != null; l = baseLayouts.TryGetValue(l, out var b) ? b : null)
                if (string.Equals(l, secondLayoutName, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>Resolves a binding path such as "&lt;Gamepad&gt;/buttonSouth" or "/Keyboard/space" to a control of a present device; null if none.</summary>
        public static InputControl FindControl(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.TrimStart('/').Split('/');
            // A device part of *, a {usage} or a <layout> in the control part gives null here,
            // though the Input System resolves them, and parts after the second are ignored.
            if (parts.Length < 2 || parts[0] == "*" || parts[1].StartsWith("{") || parts[1].StartsWith("<")) return null;
            string dev = parts[0].Trim('<', '>');
            var device = m_Devices.LastOrDefault(d => IsFirstLayoutBasedOnSecond(d.layout, dev) || string.Equals(d.name, dev, StringComparison.OrdinalIgnoreCase));
            return device?.GetChildControl(parts[1]);
        }
    }
}
