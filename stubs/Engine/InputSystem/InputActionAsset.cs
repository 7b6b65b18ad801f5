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
        public InputActionMap(string name = null) { this.name = name; }
        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions => m_Actions;
        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }
        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        internal readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();
        public IReadOnlyList<InputActionMap> actionMaps => m_ActionMaps;


        /// <summary>
        /// Matches only a map's name, ignoring case; Unity's FindActionMap also finds a map by its
        /// ID.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var m = m_ActionMaps.FirstOrDefault(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (m == null && throwIfNotFound) throw new ArgumentException("No action map '" + nameOrId + "'");
            return m;
        }


        public IEnumerator<InputAction> GetEnumerator() => m_ActionMaps.SelectMany(m => m.actions).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }


    /// <summary>Building an asset's maps and actions from code (the Player builds the scene's controls so).</summary>
    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name) { asset = asset };
            asset.m_ActionMaps.Add(map);
            return map;
        }

        /// <summary>
        /// The processors argument is ignored and an empty or duplicate name is accepted, whereas
        /// Unity's AddAction applies processors and throws on such names.
        /// </summary>
        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string groups = null)
        {
            var action = new InputAction(name, type) { actionMap = map };
            if (binding != null) action.AddBinding(binding, interactions, groups);
            map.m_Actions.Add(action);
            return action;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        InputAction m_Action;
        public InputAction action => m_Action;
        public void Set(InputAction action) { m_Action = action; name = action?.ToString() ?? ""; }
        public static InputActionReference Create(InputAction action)
        {
            var r = CreateInstance<InputActionReference>();
            r.Set(action);
            return r;
        }
        public override string ToString() => m_Action?.ToString() ?? base.ToString();
    }

    /// <summary>
    /// Only enables and switches maps: no devices are paired and no messages or events go out when
    /// actions trigger, unlike Unity's PlayerInput, which notifies according to its notification
    /// behavior.
    /// </summary>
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

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            var map = m_Actions?.FindActionMap(mapNameOrId);
            if (map == null) { Debug.LogError("Cannot find action map '" + mapNameOrId + "' in actions '" + m_Actions + "'"); return; }
            currentActionMap = map;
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
