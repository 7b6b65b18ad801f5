// Stand-in for the Unity player (not Unity's code): boots the game and runs its frame loop on typed input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Player
{
    public static class Program
    {
        /// <summary>Frames run after each command so the game settles (tweens, waits, cut-ins).</summary>
        public const int SettleFrames = 120;

        public static int Main(string[] args)
        {
            Options(args);
            Boot.Start();
            Run(SettleFrames);
            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                Command(line);
            }
            Console.WriteLine("> bye");
            return 0;
        }

        /// <summary>Start options: "--beta" boots as a beta build's scene would (its debug menu); "--scene NAME" builds a tool's scene (CreateDungeon).</summary>
        public static void Options(string[] args)
        {
            Boot.Beta = args.Contains("--beta");
            int i = Array.IndexOf(args, "--scene");
            Boot.SceneName = i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        }

        /// <summary>Runs one typed command, then the frames that let the game settle.</summary>
        public static void Command(string line)
        {
            Console.WriteLine("> " + line);
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (int.TryParse(words[0], out int n)) { Run(n); return; }
            try
            {
                switch (words[0])
                {
                    case "wait": Run(words.Length > 1 ? int.Parse(words[1]) : SettleFrames); return;
                    case "screens": Console.WriteLine("> screens: " + Screens()); return;
                    case "texts": Texts(); return;
                    case "action": Action(string.Join(" ", words.Skip(1))); break;
                    case "hold": Hold(words[1], words.Length > 2 ? int.Parse(words[2]) : SettleFrames, words.Length > 3 ? Parse(words[3], typeof(Vector2)) : null); break;
                    case "click":
                        bool nth = words.Length > 2 && int.TryParse(words[^1], out n);
                        Click(string.Join(" ", words.Skip(1).SkipLast(nth ? 1 : 0)), nth ? n : 1); break;
                    case "submit": Submit(); break;
                    case "move": Move(words[1]); break;
                    default: Call(words[0], words.Skip(1).ToArray()); break;
                }
            }
            // A failing handler is logged and the game goes on, as in the Unity player.
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
            Run(SettleFrames);
        }

        static string lastScreens = "";

        /// <summary>Steps frames; prints the open screens whenever they change.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                // An exception is logged and the game goes on, as in the Unity player.
                try { EngineLoop.Step(); } catch (Exception e) { Debug.LogException(e); }
                var s = Screens();
                if (s != lastScreens) Console.WriteLine("> screens: " + (lastScreens = s));
            }
        }

        static GameManager gm;

        /// <summary>GameManager's stack of open screens (looked up again only once the one held is destroyed).</summary>
        public static string Screens()
        {
            if (gm == null) gm = UnityEngine.Object.FindObjectOfType<GameManager>();
            return gm == null ? "(no GameManager)" : "[" + string.Join(", ", gm.CURRENT_SCREENs) + "]";
        }

        /// <summary>Prints the texts one would read on the screen (object name: text), a live pop's too: active, enabled, not empty, not under an invisible CanvasGroup.</summary>
        static void Texts()
        {
            var texts = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.MaskableGraphic>()
                .Select(g => (g: (Behaviour)g, text: g is TMPro.TMP_Text t ? t.text : g is UnityEngine.UI.Text u ? u.text : null))
                .Concat(UnityEngine.Object.FindObjectsOfType<DamageNumbersPro.DamageNumber>().Select(d => (g: (Behaviour)d, text: d.enableLeftText ? d.leftText : null)))
                .Where(x => x.g.enabled && !string.IsNullOrWhiteSpace(x.text) && Visible(x.g.transform));
            foreach (var (g, text) in texts) Console.WriteLine("> " + g.name + ": " + text.Replace("\n", " / "));
        }

        static bool Visible(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var cg = t.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled && cg.alpha <= 0) return false;
            }
            return true;
        }

        /// <summary>Performs the live input actions with that name, "map/name" or binding (no name: lists them).</summary>
        static void Action(string key)
        {
            if (key == "") { Console.WriteLine("> actions: " + string.Join(", ", InputAction.All.Where(a => a.enabled))); return; }
            int done = InputAction.Find(key).Count(a => a.Perform());
            if (done == 0) Console.WriteLine("> no enabled action " + key);
        }

        /// <summary>Holds the input actions of that name pressed (at that value: a stick's vector) for some frames (a hold button), then lets go;
        /// with no such action, holds the pointer down on the first active object of that name that the pointer reaches.</summary>
        static void Hold(string key, int frames, object value)
        {
            var acts = InputAction.Find(key).Where(a => a.Press(value)).ToList();
            if (acts.Count == 0) { PointerHold(key, frames); return; }
            Run(frames);
            acts.ForEach(a => a.Release());
        }

        /// <summary>A pointer pressed on the object (its PointerDown handlers), held some frames, then let go (PointerUp).</summary>
        static void PointerHold(string name, int frames)
        {
            var go = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(x => x.name == name && Reached(x.transform));
            if (go == null) { Console.WriteLine("> no enabled action or active object " + name); return; }
            var es = UnityEngine.EventSystems.EventSystem.current;
            var press = new UnityEngine.EventSystems.PointerEventData(es) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left };
            if (!UnityEngine.EventSystems.ExecuteEvents.Execute(go, press, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler)) { Console.WriteLine("> " + name + " takes no pointer press"); return; }
            Run(frames);
            UnityEngine.EventSystems.ExecuteEvents.Execute(go, press, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
        }

        /// <summary>Whether a pointer reaches the object: no canvas group on it or above it has its raycasts off (blocksRaycasts false).</summary>
        static bool Reached(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var cg = t.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled && !cg.blocksRaycasts) return false;
            }
            return true;
        }

        /// <summary>Clicks the n-th (from 1) active GameObject of that name with a pointer click (a Button's onClick, an EventTrigger's PointerClick).</summary>
        static void Click(string name, int n)
        {
            var go = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(x => x.name == name).Skip(n - 1).FirstOrDefault();
            if (go == null) { Console.WriteLine("> no active object " + name + (n > 1 ? " #" + n : "")); return; }
            var es = UnityEngine.EventSystems.EventSystem.current;
            var click = new UnityEngine.EventSystems.PointerEventData(es) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left };
            if (go.GetComponent<UnityEngine.UI.Selectable>() is UnityEngine.UI.Selectable s && !s.IsInteractable()) Console.WriteLine("> " + name + " is not interactable");
            if (!UnityEngine.EventSystems.ExecuteEvents.Execute(go, click, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler)) Console.WriteLine("> " + name + " takes no click");
        }

        /// <summary>An arrow key / d-pad push: a move event to the selected object's IMoveHandler (a Selectable selects along its navigation).</summary>
        static void Move(string dir)
        {
            var es = UnityEngine.EventSystems.EventSystem.current;
            var go = es?.currentSelectedGameObject;
            var move = new UnityEngine.EventSystems.AxisEventData(es) { moveDir = Enum.Parse<UnityEngine.EventSystems.MoveDirection>(dir, true) };
            UnityEngine.EventSystems.ExecuteEvents.Execute(go, move, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
            go = es?.currentSelectedGameObject;
            Console.WriteLine("> selected: " + (go == null ? "nothing" : go.name));
        }

        /// <summary>The Submit key: the selected object's ISubmitHandler (a Button clicks).</summary>
        static void Submit()
        {
            var es = UnityEngine.EventSystems.EventSystem.current;
            var go = es?.currentSelectedGameObject;
            Console.WriteLine("> selected: " + (go == null ? "nothing" : go.name));
            if (go != null) UnityEngine.EventSystems.ExecuteEvents.Execute(go, new UnityEngine.EventSystems.BaseEventData(es), UnityEngine.EventSystems.ExecuteEvents.submitHandler);
        }

        /// <summary>"Class.Method args": calls the public method on the active component of that class, as a Button's OnClick would.</summary>
        static void Call(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 0) { Console.WriteLine("> unknown command " + target); return; }
            Type type = Boot.FindType(target.Substring(0, dot));
            var comp = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as MonoBehaviour;
            if (comp == null) { Console.WriteLine("> no active " + target.Substring(0, dot)); return; }
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null) { Console.WriteLine("> no method " + target + " taking " + args.Length + " argument(s)"); return; }
            var ps = method.GetParameters();
            var values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var r = method.Invoke(comp, values);
            if (r is IEnumerator e) comp.StartCoroutine(e);
        }

        static object Parse(string s, Type t)
        {
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(string)) return s;
            if (t == typeof(Vector2)) { var xy = s.Split(','); return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)); }
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }
}
