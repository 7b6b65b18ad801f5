// Stand-in for the Unity player's scene loading (not Unity's code): builds the boot scene's objects and fills their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Does what loading the boot scene does in Unity: the scene's objects with their components, each serialized
    /// field set (screen prefabs, blank placeholders, masters from Data/), then Awake/OnEnable in one go.
    /// </summary>
    public static class Boot
    {
        static readonly Assembly game = typeof(GameManager).Assembly;

        /// <summary>The boot scene: one root object per line, named as the game finds it, with its components.</summary>
        static readonly (string name, Type[] components)[] scene =
        {
            ("EventSystem", new[] { typeof(UnityEngine.EventSystems.EventSystem), typeof(UnityEngine.InputSystem.PlayerInput) }),
            ("EasySave", new[] { typeof(ES3AutoSaveMgr) }),
            ("SteamManager", new[] { typeof(SteamManager) }),
            ("SystemSaveDataManager", new[] { typeof(CALBETEC.SystemSaveDataManager) }),
            ("LocalizationManager", new[] { typeof(LocalizationManager) }),
            ("FontManager", new[] { typeof(CALBETEC.FontManager) }),
            ("AudioManager", new[] { typeof(AudioManager) }),
            ("OptionButton", new[] { typeof(OptionButtonManager) }),
            ("ShortCutUIManager", new[] { typeof(CALBETEC.UI.ShortCutUIManager) }),
            ("GameControllerIconsManager", new[] { typeof(GameControllerIconsManager) }),
            ("CinematicUiManager", new[] { typeof(CINEMA.CinematicUiManager) }),
            ("SteamAchievementManager", new[] { typeof(SteamAchivement.SteamAchievementManager) }),
            ("TimerManager", new[] { typeof(TimerManager) }),
            ("QuestEntryDataManager", new[] { typeof(QuestEntryDataManager) }),
            ("SceneManager", new[] { typeof(Common.SceneManager) }),
            ("VibrationManager", new[] { typeof(Common.VibrationManager) }),
            ("DialogContainerManager", new[] { typeof(DialogContainerManager) }),
            ("EventSystemCheckerManager", new[] { typeof(Common.EventSystemCheckerManager) }),
            ("BattleCameraManager", new[] { typeof(BattleCameraManager) }),
            ("AmuletEffectManager", new[] { typeof(AMULET.AmuletEffectManager) }),
            ("AbilityEffectManager", new[] { typeof(ABILITY.AbilityEffectManager) }),
            ("InputInteractiveManager", new[] { typeof(LorsaVia.InputInteractiveManager) }),
            ("GameManager", new[] { typeof(SaveData), typeof(UtilityManager), typeof(GameManager) }),
        };

        /// <summary>Scene fields that point at another scene object rather than a placeholder of their own.</summary>
        static readonly Dictionary<string, string> sceneLinks = new Dictionary<string, string>
        {
            ["easySaveObject"] = "EasySave", ["_optionButton"] = "OptionButton", ["_mainEventSystem"] = "EventSystem",
            ["DialogContainer"] = "DialogContainerManager",
        };

        /// <summary>Components a real object would carry besides the field's own type, by field name (FieldComponents.txt, from the game's GetComponent calls on it).</summary>
        static readonly Dictionary<string, string[]> extras = ReadTable("FieldComponents.txt");

        static Dictionary<string, string[]> ReadTable(string resource)
        {
            using var r = new StreamReader(typeof(Boot).Assembly.GetManifestResourceStream(resource));
            return r.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#')
                .Select(l => l.Split(' ')).ToDictionary(w => w[0], w => w.Skip(1).ToArray());
        }

        /// <summary>An animator controller of the clips a table lists: name, length, then "time:function" events.</summary>
        static RuntimeAnimatorController Clips(string resource) => new RuntimeAnimatorController
        {
            name = resource,
            animationClips = ReadTable(resource).Select(l => new AnimationClip
            {
                name = l.Key, length = float.Parse(l.Value[0], CultureInfo.InvariantCulture),
                events = l.Value.Skip(1).Select(e => e.Split(':')).Select(e => new AnimationEvent { time = float.Parse(e[0], CultureInfo.InvariantCulture), functionName = e[1] }).ToArray(),
            }).ToArray(),
        };

        /// <summary>Every blank GameObject placeholder gets these: the components the game asks most of any UI object.</summary>
        static readonly Type[] common = { typeof(RectTransform), typeof(CanvasGroup), typeof(UnityEngine.UI.Image), typeof(TMPro.TextMeshProUGUI) };

        const int MaxDepth = 4;
        static GameObject prefabs;
        static UnityEngine.InputSystem.InputActionMap controls;
        static readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();
        static bool subscribed;

        /// <summary>Start options: a beta build's scene (GameManager.SwitchBeta set), and a tool's scene (the boot scene plus a root object carrying the component of that name).</summary>
        public static bool Beta;
        public static string SceneName;

        /// <summary>Folder with Data/ (masters, settings, string tables).</summary>
        public static string DataFolder => Path.Combine(Application.dataPath, "Data");

        /// <summary>Sets the save folder and loads the boot scene; a later SceneManager.LoadScene loads it again.</summary>
        public static void Start(string persistentDataPath = null)
        {
            Application.persistentDataPath = persistentDataPath
                ?? Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DungeonCardBattler");
            if (!subscribed)
            {
                SceneManager.sceneLoaded += (s, m) => { if (m == LoadSceneMode.Single) LoadScene(); };
                EngineLoop.Resetting += () => subscribed = false;
                subscribed = true;
            }
            LoadScene();
        }

        static void LoadScene()
        {
            assets.RemoveAll(a => !a.Value);
            controls = UnityEngine.InputSystem.InputActionSetupExtensions.AddActionMap(ScriptableObject.CreateInstance<UnityEngine.InputSystem.InputActionAsset>(), "Player");
            // The placeholder prefabs are assets: they outlive a scene load, as the masters that point at them do.
            if (!prefabs)
            {
                prefabs = new GameObject("[Prefab assets]");
                prefabs.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(prefabs);
            }
            // The managers sit under one scene object, not at the root: SingletonMonoBehaviour's DontDestroyOnLoad then has no
            // effect (as its comment says), so reloading the scene (return to title) rebuilds them all with the screens GameManager holds.
            var managers = new GameObject("Managers");
            var roots = new List<GameObject>();
            foreach (var (name, types) in SceneName == null ? scene : scene.Append((SceneName, new[] { FindType(SceneName) })))
            {
                var go = new GameObject(name);
                go.SetActive(false);
                go.transform.SetParent(managers.transform, false);
                foreach (var t in common.Concat(types)) go.AddComponent(t);
                roots.Add(go);
            }
            foreach (var go in roots)
                foreach (var c in go.GetComponents<MonoBehaviour>()) Fill(c, 0, roots);
            roots.Find(r => r.name == "GameManager").GetComponent<GameManager>().SwitchBeta = Beta;
            GameObject.ActivateTogether(roots);
        }

        /// <summary>Sets the serialized fields of a game component the way the scene or prefab would have them.</summary>
        static void Fill(Component c, int depth, List<GameObject> roots)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                object v = f.GetValue(c);
                Type t = f.FieldType;
                if (typeof(UnityEngine.Object).IsAssignableFrom(t))
                {
                    if ((UnityEngine.Object)v != null) continue;
                    object p = Placeholder(f.Name, t, c, depth, roots);
                    if (p != null) f.SetValue(c, p);
                }
                // "*": a list of tables the prefab holds one of per value of the entry's enum key (a library tab each).
                else if (extras.TryGetValue(f.Name, out var each) && each.Contains("*")) f.SetValue(c, Tables(t, c, depth, roots));
                // A count: the prefab's row of that many child objects (a library cell's slots, the clear-data panels); in a
                // library table's cell only the row whose element type names the table's key (rowCellViews_Abi: Ability).
                else if (extras.TryGetValue(f.Name, out var row) && row.Length > 0 && int.TryParse(row[0], out int n)) f.SetValue(c, Row(f.Name, t, table == null || Element(t).Name.Contains(table) ? n : 0, c, depth, roots));
                // "Class.field V1 V2 ...": an enum field each object of a row holds, in the row's order (the map help's room panels).
                else if (t.IsEnum && extras.TryGetValue(c.GetType().Name + "." + f.Name, out var values)) f.SetValue(c, Enum.Parse(t, values[c.transform.GetSiblingIndex()]));
                else if (v == null) f.SetValue(c, Blank(t, 0));
            }
            // "@field": the object sits inside another field's object of the same owner (a cut's talk button inside its UI group);
            // "@list.KEY.field": inside that field of the owner's list entry keyed KEY (the library's enemy panel in the enemy tab's view).
            foreach (var f in SerializedFields(c.GetType()))
                if (extras.TryGetValue(f.Name, out var at) && at.FirstOrDefault(a => a[0] == '@') is string up && f.GetValue(c) is GameObject child
                    && Field(c, up.Substring(1).Split('.')) is GameObject parent)
                    child.transform.SetParent(parent.transform, false);
        }

        static object Field(object o, string[] path)
        {
            o = SerializedFields(o.GetType()).FirstOrDefault(x => x.Name == path[0])?.GetValue(o);
            return path.Length < 3 ? o : (o as IList)?.Cast<object>().FirstOrDefault(e => SerializedFields(e.GetType()).Any(k => k.FieldType.IsEnum && k.GetValue(e).ToString() == path[1])) is object hit ? Field(hit, path.Skip(2).ToArray()) : null;
        }

        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        /// <summary>An array or list of n placeholders of the field's element type.</summary>
        static object Row(string field, Type t, int n, Component owner, int depth, List<GameObject> roots)
        {
            var list = (IList)Activator.CreateInstance(t.IsArray ? typeof(List<>).MakeGenericType(Element(t)) : t);
            for (int i = 0; i < n; i++) list.Add(Placeholder(field, Element(t), owner, depth, roots));
            if (table != null && n > 0) tableRow = n;
            if (!t.IsArray) return list;
            var a = Array.CreateInstance(Element(t), n);
            list.CopyTo(a, 0);
            return a;
        }

        /// <summary>The key of the library table whose placeholders are being made (null outside one), and the count of its cell's row.</summary>
        static string table;
        static int tableRow;

        /// <summary>One serializable entry per non-zero value of the entry's first enum field, its object fields filled as the owner's placeholders.</summary>
        static IList Tables(Type t, Component owner, int depth, List<GameObject> roots)
        {
            var list = (IList)Activator.CreateInstance(t);
            Type et = t.GetGenericArguments()[0];
            var key = SerializedFields(et).First(f => f.FieldType.IsEnum);
            foreach (var value in Enum.GetValues(key.FieldType).Cast<object>().Where(x => Convert.ToInt64(x) != 0))
            {
                var o = Activator.CreateInstance(et, true);
                Defaults(o, 0);
                key.SetValue(o, value);
                table = value.ToString();
                tableRow = 0;
                foreach (var f in SerializedFields(et).Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                    f.SetValue(o, Placeholder(f.Name, f.FieldType, owner, depth, roots));
                table = null;
                // A scroll row holds the table's ReturnCount entries: as many as its cell's row has panels (the enemy names, one a row).
                if (tableRow > 0) et.GetField("ReturnCount")?.SetValue(o, tableRow);
                list.Add(o);
            }
            return list;
        }

        static object Placeholder(string field, Type t, Component owner, int depth, List<GameObject> roots)
        {
            // The scene's controls: the asset the icon manager reads, holding the actions the references point at.
            if (t == typeof(UnityEngine.InputSystem.InputActionAsset)) return controls.asset;
            if (t == typeof(UnityEngine.InputSystem.InputActionReference))
            {
                // The dungeon's stick is a Value action (read as a Vector2), named after its field; the others are buttons named after their object.
                // Its gamepad binding (the real one is not known: named after the action) is reached once a typed key names the gamepad.
                bool stick = field == "CombinedInputAction";
                string name = stick ? field : owner != null ? owner.name : field;
                var action = UnityEngine.InputSystem.InputActionSetupExtensions.AddAction(controls, name, stick ? UnityEngine.InputSystem.InputActionType.Value : UnityEngine.InputSystem.InputActionType.Button, "<Gamepad>/" + name, groups: "Gamepad");
                action.Enable();
                return UnityEngine.InputSystem.InputActionReference.Create(action);
            }
            if (t == typeof(VolumeProfile)) return Profile();
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return Asset(t, field, roots);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (sceneLinks.TryGetValue(field, out var link))
                {
                    var r = roots.First(x => x.name == link);
                    return t == typeof(GameObject) ? r : (object)r.GetComponent(t);
                }
                if (typeof(Component).IsAssignableFrom(t))
                {
                    // A scene singleton's own component (not the common UI ones every object carries).
                    int i = Array.FindIndex(scene, s => s.components.Any(t.IsAssignableFrom));
                    if (i >= 0) return roots[i].GetComponent(t);
                }
                // A line "Owner.field" is that owner's own prefab where two classes' fields share a name (BattleManager.BcharPrefab).
                string key = owner != null && extras.ContainsKey(owner.GetType().Name + "." + field) ? owner.GetType().Name + "." + field : field;
                // "-": a field the prefab leaves empty, set by the game at run time (a shadow's BChara).
                if (extras.TryGetValue(key, out var set) && set.Contains("-")) return null;
                // "=": the owner's own component of that type (a shortcut's indicator sits on the shortcut and clicks its Button);
                // "=field": the one on that other field's object of the owner (a cut's held skip is its next-cut button's own).
                if (set?.FirstOrDefault(x => x[0] == '=') is string of) return of == "=" ? owner.GetComponent(t) : (Field(owner, new[] { of.Substring(1) }) as GameObject)?.GetComponent(t);
                // Past the depth limit a field takes its owner's own component of that type, as a prefab's Button sits next to its controller.
                if (depth >= MaxDepth && t != typeof(Component) && typeof(Component).IsAssignableFrom(t) && owner.GetComponent(t) is Component self) return self;
                // An abstract field type is held by the prefab's concrete class named in its line (a DamageNumber prefab is a DamageNumberGUI).
                Type concrete = !t.IsAbstract ? t : extras.TryGetValue(key, out var sub) ? sub.Select(FindType).FirstOrDefault(x => x != null && !x.IsAbstract && t.IsAssignableFrom(x)) : null;
                if (depth >= MaxDepth || concrete == null && t != typeof(Component)) return null;
                bool prefab = owner == null || field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                var go = new GameObject(field.TrimStart('_'));
                go.SetActive(false);
                go.transform.SetParent(prefab ? prefabs.transform : owner.transform, false);
                foreach (var ct in common) if (go.GetComponent(ct) == null) go.AddComponent(ct);
                Component own = t == typeof(GameObject) || t == typeof(Component) ? null : go.GetComponent(t) ?? go.AddComponent(concrete);
                var screen = ScreenManager(field);
                if (screen != null) { go.name = "Screen" + ScreenName(field); go.AddComponent(screen); }
                if (extras.TryGetValue(key, out var more))
                    foreach (var ct in more.Select(FindType).Where(x => x != null && !x.IsAbstract && go.GetComponent(x) == null)) go.AddComponent(ct);
                // The game's buttons carry its CustomButton next to the Button (selection callbacks).
                if (go.GetComponent<UnityEngine.UI.Button>() != null && go.GetComponent<CustomButton>() == null) go.AddComponent<CustomButton>();
                // "Class.Method()": the prefab's Button calls that method of its own component on a click (the OnClick its inspector sets);
                // "Class.Method(Select)": its EventTrigger's Select entry calls that method of its owner's component (a room's button moves the dungeon's pointer to its room).
                foreach (var call in more?.Where(x => x.EndsWith(")")) ?? Enumerable.Empty<string>())
                {
                    string type = call.Remove(call.LastIndexOf('.')), method = call.Substring(type.Length + 1, call.IndexOf('(') - type.Length - 1);
                    if (call.EndsWith("()")) { go.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(go.GetComponent(FindType(type)), method); continue; }
                    var select = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.Select };
                    select.callback.AddPersistentListener(owner.GetComponent(FindType(type)), method);
                    go.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(select);
                }
                // "Table/KEY": the label shows that string-table entry, set on its text by its LocalizeStringEvent (the shop's sold-out label).
                if (more?.FirstOrDefault(x => x.Contains('/')) is string entry && go.GetComponent<UnityEngine.Localization.Components.LocalizeStringEvent>() is Component ev)
                {
                    ev.GetType().GetField("m_StringReference", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ev, new UnityEngine.Localization.LocalizedString { TableReference = entry.Remove(entry.IndexOf('/')), TableEntryReference = entry.Substring(entry.IndexOf('/') + 1) });
                    ((UnityEngine.Events.UnityEventBase)ev.GetType().GetField("m_UpdateString", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ev)).AddPersistentListener(go.GetComponent<TMPro.TextMeshProUGUI>(), "set_text");
                }
                foreach (var v in go.GetComponents<Volume>()) if (v.sharedProfile == null) v.sharedProfile = Profile();
                // A prefab's scroll view holds its content object (the rows go under it).
                foreach (var sr in go.GetComponents<UnityEngine.UI.ScrollRect>())
                    if (sr.content == null) { sr.content = new GameObject("Content").AddComponent<RectTransform>(); sr.content.SetParent(go.transform, false); }
                // A prefab's dropdown shows the chosen option on its caption text.
                foreach (var d in go.GetComponents<TMPro.TMP_Dropdown>()) if (d.captionText == null) d.captionText = go.GetComponent<TMPro.TextMeshProUGUI>();
                // The values the prefab gives the field's own component, by owner and field (the option sliders' whole numbers).
                if (own != null && owner != null) PrefabValues(own, owner.GetType().Name + "." + field);
                foreach (var gc in go.GetComponents<MonoBehaviour>())
                    if (gc.GetType().Assembly == game) { EditorReset(gc); PrefabValues(gc); Fill(gc, depth + 1, roots); }
                go.SetActive(more?.Contains("!") != true);
                return t == typeof(GameObject) ? go : own ?? (object)go.transform;
            }
            if (t.IsAbstract) return null;
            var o = (UnityEngine.Object)Activator.CreateInstance(t, true);
            o.name = field.TrimStart('_');
            return o;
        }

        /// <summary>The values a prefab gives a component's serialized fields (Data/&lt;Class&gt;.json: the option screen's switch choices;
        /// Data/&lt;Owner&gt;.&lt;field&gt;.json: OptionSliderController._slider.json).</summary>
        static void PrefabValues(Component c, string name = null)
        {
            string file = Path.Combine(DataFolder, (name ?? c.GetType().Name) + ".json");
            if (File.Exists(file)) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), c);
        }

        /// <summary>Adding a component in the editor runs its Reset(): the defaults a prefab keeps unless rewired (a ButtonIndicatorController's _button is its own Button).</summary>
        static void EditorReset(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            {
                var m = t.GetMethod("Reset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(c, null); return; }
            }
        }

        /// <summary>A post-processing profile with the overrides the game looks up (PostVolumeManager).</summary>
        static VolumeProfile Profile()
        {
            var p = ScriptableObject.CreateInstance<VolumeProfile>();
            foreach (var t in new[] { typeof(Bloom), typeof(ChromaticAberration), typeof(DepthOfField), typeof(FilmGrain), typeof(LensDistortion), typeof(MotionBlur), typeof(PaniniProjection), typeof(Vignette) })
                p.Add(t);
            return p;
        }

        /// <summary>A ScriptableObject asset: one instance per data file (Data/&lt;Type&gt;.json, or &lt;field&gt;.json when the game holds several of a type).</summary>
        static ScriptableObject Asset(Type t, string field, List<GameObject> roots)
        {
            string file = Path.Combine(DataFolder, field.TrimStart('_') + ".json");
            if (!File.Exists(file)) file = Path.Combine(DataFolder, t.Name + ".json");
            string key = File.Exists(file) ? file : t.FullName;
            if (assets.TryGetValue(key, out var so) && so) return so;
            if (t.IsAbstract) return null;
            // An asset's fields are read before its Awake/OnEnable: fill a template, then Instantiate registers and wakes a copy.
            var template = (ScriptableObject)Activator.CreateInstance(t, true);
            Defaults(template, 0);
            if (File.Exists(file)) { JsonUtility.FromJsonOverwrite(File.ReadAllText(file), template); Defaults(template, 0); }
            AssetPrefabs(template, 0, roots);
            so = UnityEngine.Object.Instantiate(template);
            so.name = Path.GetFileNameWithoutExtension(key);
            return assets[key] = so;
        }

        /// <summary>The prefabs and input actions an asset's data classes point at (systemVariableMaster.generalPrefab.Star..., ScreenBattle.BUICommandPrefab.IAR_TOP): a blank prefab, or an action named after the field, each.</summary>
        static void AssetPrefabs(object o, int depth, List<GameObject> roots, bool entry = false)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                object v = f.GetValue(o);
                if (f.FieldType == typeof(GameObject) || f.FieldType == typeof(UnityEngine.InputSystem.InputActionReference)) { string name = entry ? o.GetType().Name + "." + f.Name : f.Name; if ((UnityEngine.Object)v == null && (!entry || extras.TryGetValue(name, out var set) && !set.Any(w => w[0] == '?' && !(bool)o.GetType().GetField(w.Substring(1)).GetValue(o)))) f.SetValue(o, Placeholder(name, f.FieldType, null, 1, roots)); }
                // A blank clip named after its entry's id (AudioMaster's TITLE, GUILD...): AudioManager sets it on its AudioSource and plays.
                else if (f.FieldType == typeof(AudioClip)) { if ((AudioClip)v == null) f.SetValue(o, new AudioClip { name = SerializedFields(o.GetType()).Select(x => x.GetValue(o)).FirstOrDefault(x => x is Enum || x is string)?.ToString() ?? f.Name }); }
                // A blank sprite for an entry's icon (AmuletMaster's ICON): CharaSelectAmuletSlotManager.SetAmulet shows a slot only with one.
                else if (f.FieldType == typeof(Sprite)) { if ((Sprite)v == null) f.SetValue(o, new Sprite { name = f.Name }); }
                // A character's animator controller (BattleManager sets it on the battle character): BattleClips.txt's clips stand in for the absent ones.
                else if (f.FieldType == typeof(RuntimeAnimatorController) && o.GetType().Name + "." + f.Name == "Chara.ANIMATOR_CONTROLLER") { if ((RuntimeAnimatorController)v == null) f.SetValue(o, Clips("BattleClips.txt")); }
                else if (v != null && depth < 6 && f.FieldType.IsClass && !(v is IEnumerable) && f.FieldType.IsDefined(typeof(SerializableAttribute), false)) AssetPrefabs(v, depth + 1, roots, entry);
                // The entries of a master's lists get the prefabs FieldComponents.txt names by "Class.field" (Magic.FX; with "?flag" only the entries whose that bool is set: Tutorial.TUTPrefab); others stay as the data leaves them.
                else if (v is IList list && depth < 6)
                    foreach (var e in list) { if (e != null && e.GetType().Assembly == game && e.GetType().IsClass) AssetPrefabs(e, depth + 1, roots, true); }
            }
        }

        /// <summary>As Unity's serializer leaves them: strings empty, lists and arrays empty, serializable classes new.</summary>
        static void Defaults(object o, int depth)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                object v = f.GetValue(o);
                if (v == null) f.SetValue(o, Blank(f.FieldType, depth));
                // Data read from a file: the entries of its lists get the same (an asset's magic entry has its specialMagic).
                else if (depth <= 6 && v is IList list)
                    foreach (var e in list) { if (e != null && e.GetType().Assembly == game && e.GetType().IsClass) Defaults(e, depth + 1); }
                else if (depth <= 6 && v.GetType().Assembly == game && v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false)) Defaults(v, depth + 1);
            }
        }

        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (depth > 6 || t.IsAbstract || t.IsInterface || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(IDictionary).IsAssignableFrom(t)) return null;
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = Activator.CreateInstance(t, true);
            Defaults(o, depth + 1);
            return o;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly == game; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.FieldType.IsGenericParameter)
                        yield return f;
        }

        /// <summary>"_screenTitlePrefab" → "Title".</summary>
        static string ScreenName(string field) =>
            field.StartsWith("_screen", StringComparison.Ordinal) && field.EndsWith("Prefab", StringComparison.Ordinal) ? field.Substring(7, field.Length - 13) : null;

        /// <summary>The manager component GameManager's Create&lt;Screen&gt; method asks of each screen prefab.</summary>
        static readonly Dictionary<string, string> screenManagers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["Title"] = "TitleManager", ["SaveLoad"] = "SAVELOAD.SaveLoadManager", ["Option"] = "CALBETEC.OptionSceneController",
            ["Guild"] = "GuildManager", ["QuestBoard"] = "QuestBoardManager", ["QuestOrder"] = "QuestOrderManager",
            ["Dungeon"] = "DUNGEON.DungeonManager", ["Battle"] = "BattleManager", ["BDUI"] = "BDUIManager", ["Reward"] = "RewardManager",
            ["SelectMagic"] = "MAGICSELECT.MagicSelectManager", ["Rest"] = "RestManager", ["CutScene"] = "CutSceneManager",
            ["Result"] = "ResultManager", ["BookShelf"] = "BookShelfManager", ["CharaSelect"] = "CharaSelectManager",
            ["AmuletSelect"] = "AmuletSelectManager", ["RankBonus"] = "RankBonusManager", ["SelectGuild"] = "SelectGuildManager",
            ["CharaInfo"] = "CHARAINFO.CharaInfoManager", ["AmuletInfo"] = "AMULET.AmuletInfoManager", ["Achieve"] = "ACH.AchieveManager",
            ["Tutorial"] = "TUT.TutorialManager", ["Infomation"] = "INFO.InfomationManager", ["library"] = "LIB.LibraryManager",
            ["LanguageSelect"] = "CALBETEC.LanguageSelectManager", ["ClearData"] = "ClearDataManager",
        };

        static Type ScreenManager(string field)
        {
            var s = ScreenName(field);
            return s != null && screenManagers.TryGetValue(s, out var n) ? FindType(n) : null;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>A type of the game or the engine stand-ins by full or short name.</summary>
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var found)) return found;
            foreach (var asm in new[] { game, typeof(UnityEngine.Object).Assembly })
            {
                var t = asm.GetType(name) ?? asm.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
                if (t != null) return types[name] = t;
            }
            return types[name] = null;
        }

        static void RemoveAll<K, V>(this Dictionary<K, V> d, Func<KeyValuePair<K, V>, bool> which)
        {
            foreach (var kv in d.Where(which).ToList()) d.Remove(kv.Key);
        }
    }
}
