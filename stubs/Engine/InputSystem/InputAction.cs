// Stand-in for the Input System's InputAction, CallbackContext and InputBinding (not Unity's code): actions fire started/performed/canceled when the Player (or a test) presses them; a registry of live actions finds them by name or binding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value = 0, Button = 1, PassThrough = 2 }
    public enum InputActionPhase { Disabled = 0, Waiting = 1, Started = 2, Performed = 3, Canceled = 4 }

    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string interactions { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public string effectivePath => !string.IsNullOrEmpty(overridePath) ? overridePath : path;
        public override string ToString() => effectivePath;
    }

    public class InputAction
    {
        static readonly List<WeakReference<InputAction>> live = new List<WeakReference<InputAction>>();

        readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        object m_Value;
        bool m_Pressed;
        int m_TriggerFrame = int.MinValue;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name ?? "";
            this.type = type;
            this.interactions = interactions;
            if (binding != null) AddBinding(binding, interactions);
            lock (live) live.Add(new WeakReference<InputAction>(this));
        }

        public string name { get; }
        public InputActionType type { get; }
        public string interactions { get; }
        public InputActionMap actionMap { get; internal set; }
        public IReadOnlyList<InputBinding> bindings => m_Bindings;
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public InputControl activeControl { get; private set; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        internal void AddBinding(string path, string interactions = null, string groups = null)
            => m_Bindings.Add(new InputBinding { path = path, interactions = interactions, groups = groups, action = name });

        internal void SetBinding(int index, InputBinding binding) => m_Bindings[index] = binding;

        public void Enable() { if (enabled) return; enabled = true; phase = InputActionPhase.Waiting; }
        public void Disable()
        {
            if (!enabled) return;
            if (m_Pressed) Release();
            enabled = false;
            phase = InputActionPhase.Disabled;
        }

        /// <summary>True during the frame in which the action was performed (and the frame right after, when performed between frames).</summary>
        public bool triggered => m_TriggerFrame != int.MinValue && EngineLoop.FrameCount <= m_TriggerFrame + 1;
        public bool IsPressed() => m_Pressed;
        public TValue ReadValue<TValue>() where TValue : struct => m_Value is TValue v ? v : default;

        // ---- Driving the action (the Player's typed commands and tests) ----

        /// <summary>Press and release in one go: started, performed, canceled. Returns false if the action is disabled.</summary>
        public bool Perform(object value = null, InputControl control = null)
        {
            if (!enabled) return false;
            Press(value, control);
            Release();
            return true;
        }

        /// <summary>Starts and performs the action and holds it pressed (IsPressed) until Release.</summary>
        public bool Press(object value = null, InputControl control = null)
        {
            if (!enabled) return false;
            m_Value = value ?? (type == InputActionType.Value ? null : (object)1f);
            activeControl = control ?? ResolveControl();
            m_Pressed = true;
            m_TriggerFrame = EngineLoop.FrameCount;
            phase = InputActionPhase.Started;
            started?.Invoke(new CallbackContext(this, InputActionPhase.Started));
            phase = InputActionPhase.Performed;
            performed?.Invoke(new CallbackContext(this, InputActionPhase.Performed));
            return true;
        }

        /// <summary>Ends a press: canceled fires and the value returns to its default.</summary>
        public bool Release()
        {
            if (!enabled || !m_Pressed) return false;
            m_Pressed = false;
            phase = InputActionPhase.Canceled;
            canceled?.Invoke(new CallbackContext(this, InputActionPhase.Canceled));
            m_Value = null;
            phase = InputActionPhase.Waiting;
            return true;
        }

        InputControl ResolveControl()
        {
            foreach (var b in m_Bindings)
            {
                var c = InputSystem.FindControl(b.effectivePath);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>The live actions, oldest first.</summary>
        public static IReadOnlyList<InputAction> All
        {
            get
            {
                lock (live)
                {
                    var list = new List<InputAction>();
                    live.RemoveAll(w => !w.TryGetTarget(out _));
                    foreach (var w in live) if (w.TryGetTarget(out var a)) list.Add(a);
                    return list;
                }
            }
        }

        /// <summary>Live actions whose name, "map/name" or a binding path equals the key (ignoring case); a gamepad binding's key plugs the gamepad in first.</summary>
        public static IEnumerable<InputAction> Find(string key)
        {
            InputSystem.Use(key);
            return All.Where(a => string.Equals(a.name, key, StringComparison.OrdinalIgnoreCase)
                || (a.actionMap != null && string.Equals(a.actionMap.name + "/" + a.name, key, StringComparison.OrdinalIgnoreCase))
                || a.m_Bindings.Any(b => string.Equals(b.effectivePath, key, StringComparison.OrdinalIgnoreCase)));
        }

        public override string ToString() => actionMap != null ? actionMap.name + "/" + name : name;

        public struct CallbackContext
        {
            readonly InputAction m_Action;
            readonly InputActionPhase m_Phase;

            internal CallbackContext(InputAction action, InputActionPhase phase) { m_Action = action; m_Phase = phase; }

            public InputAction action => m_Action;
        }
    }

    public static class InputActionRebindingExtensions
    {
        /// <summary>Overrides the path of every binding of the action.</summary>
        public static void ApplyBindingOverride(this InputAction action, string newPath, string group = null, string path = null)
        {
            for (int i = 0; i < action.bindings.Count; i++)
            {
                var b = action.bindings[i];
                if (group != null && (b.groups == null || !b.groups.Split(';').Contains(group))) continue;
                if (path != null && b.path != path) continue;
                b.overridePath = newPath;
                action.SetBinding(i, b);
            }
        }

    }
}
