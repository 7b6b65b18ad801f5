// Stand-in for the Input System's InputActionAsset, InputActionMap, InputActionReference and PlayerInput (not Unity's code): maps of actions that PlayerInput enables, switches and disables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap : IEnumerable<InputAction>
    {
        internal readonly List<InputAction> m_Actions = new List<InputAction>();
        public InputActionMap(string name = null) { this.name = name ?? ""; }
        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions => m_Actions;
        public bool enabled => m_Actions.Count > 0 && m_Actions.All(a => a.enabled);
        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var a = m_Actions.FirstOrDefault(x => string.Equals(x.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (a == null && throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + name + "'");
            return a;
        }
        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();
        public IReadOnlyList<InputActionMap> actionMaps => m_ActionMaps;

        internal void AddMap(InputActionMap map) { map.asset = this; m_ActionMaps.Add(map); }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var m = m_ActionMaps.FirstOrDefault(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (m == null && throwIfNotFound) throw new ArgumentException("No action map '" + nameOrId + "'");
            return m;
        }

        /// <summary>"action" or "map/action".</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction a;
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0) a = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            else a = m_ActionMaps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(x => x != null);
            if (a == null && throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "'");
            return a;
        }

        public void Enable() { foreach (var m in m_ActionMaps) m.Enable(); }
        public void Disable() { foreach (var m in m_ActionMaps) m.Disable(); }
        public IEnumerator<InputAction> GetEnumerator() => m_ActionMaps.SelectMany(m => m.actions).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name);
            asset.AddMap(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = InputActionType.Value,
            string binding = null, string interactions = null, string processors = null, string groups = null, string expectedControlLayout = null)
        {
            var action = new InputAction(name, type, null, interactions);
            if (binding != null) action.AddBinding(binding, interactions, groups);
            action.actionMap = map;
            map.m_Actions.Add(action);
            return action;
        }

        public static void AddBinding(this InputAction action, string path, string interactions = null, string processors = null, string groups = null)
            => action.AddBinding(path, interactions, groups);
    }

    public class InputActionReference : ScriptableObject
    {
        InputAction m_Action;
        public InputAction action => m_Action;
        public InputActionAsset asset => m_Action?.actionMap?.asset;
        public void Set(InputAction action) { m_Action = action; name = action?.ToString() ?? ""; }
        public static InputActionReference Create(InputAction action)
        {
            var r = CreateInstance<InputActionReference>();
            r.Set(action);
            return r;
        }
        public static implicit operator InputAction(InputActionReference reference) => reference?.action;
        public override string ToString() => m_Action?.ToString() ?? base.ToString();
    }

    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultActionMap;
        InputActionMap m_CurrentActionMap;

        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (isActiveAndEnabled) m_CurrentActionMap?.Disable();
                m_Actions = value;
                m_CurrentActionMap = null;
                if (isActiveAndEnabled) EnableCurrentMap();
            }
        }
        public string defaultActionMap { get => m_DefaultActionMap; set => m_DefaultActionMap = value; }
        public InputActionMap currentActionMap
        {
            get => m_CurrentActionMap;
            set
            {
                if (isActiveAndEnabled) m_CurrentActionMap?.Disable();
                m_CurrentActionMap = value;
                if (isActiveAndEnabled) m_CurrentActionMap?.Enable();
            }
        }
        public string currentControlScheme { get; set; }
        public event Action<PlayerInput> onControlsChanged;

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            var map = m_Actions?.FindActionMap(mapNameOrId);
            if (map == null) { Debug.LogError("Cannot find action map '" + mapNameOrId + "' in actions '" + m_Actions + "'"); return; }
            currentActionMap = map;
        }

        /// <summary>Sets the control scheme and tells onControlsChanged (the Player calls this when its input device changes).</summary>
        public void SwitchCurrentControlScheme(string controlScheme)
        {
            if (currentControlScheme == controlScheme) return;
            currentControlScheme = controlScheme;
            onControlsChanged?.Invoke(this);
        }

        void EnableCurrentMap()
        {
            if (m_Actions == null) return;
            if (m_CurrentActionMap == null)
                m_CurrentActionMap = !string.IsNullOrEmpty(m_DefaultActionMap) ? m_Actions.FindActionMap(m_DefaultActionMap) : m_Actions.actionMaps.FirstOrDefault();
            m_CurrentActionMap?.Enable();
        }

        void OnEnable() => EnableCurrentMap();
        void OnDisable() => m_CurrentActionMap?.Disable();
    }
}
