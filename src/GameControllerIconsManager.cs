/*
 * Singleton that tracks the input device the player used last and returns button icon sprites for
 * each device. Load fetches five icon sets from Addressables in parallel and then sets the device
 * to keyboard; the Get...Icon methods read those sets, so Load must finish first. Start checks
 * every action in the input asset each frame. When one triggers, its control path feeds a reactive
 * string, the device name is read from that path, and onChangeIcon pushes the current device name.
 * InvokeOnChangeIcon lets callers force a device and notify the same subscribers.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Controller;
using Cysharp.Threading.Tasks;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.AddressableAssets;


/// <summary>
/// ボタンのアイコン画像を表示する
/// </summary>
public class GameControllerIconsManager : SingletonMonoBehaviour<GameControllerIconsManager>
{
    // 読み込む
    GamePadObject xbox ;

    GamePadObject ps4 ;

    GamePadObject ps5 ;

    GamePadObject nSwitch ;

    KeyboardObject keyboard ;


    public string GetDevice()
    {
        return DeviceLayoutName;
    }

    // adress名前指定で読み込む
    public async UniTask Load()
    {
         Debug.Log("UniTask Load()");

         // If any load fails, the exception comes out of this await and the keyboard default below
         // is skipped.
         await UniTask.WhenAll( Icons_PS4() , Icons_PS5() ,Icons_Switch() , Icons_Xbox() , Icons_Keyboard() );

         Debug.Log("11");

		// Keyboard stays the starting device until input reports another one.
		DeviceLayoutName = keyboardName;

         Debug.Log("12");
    }
    public static readonly string dualShockGamepadName = "DualShockGamepad";
    public static readonly string dualSenceGamepadName = "DualSenseGamepad";
    public static readonly string gamepadName = "Gamepad";
    public static readonly string nPad = "NPad";
    public static readonly string switchProConName = "SwitchProControllerHID";
    public static readonly string keyboardName = "Keyboard";
    public static readonly string mouse = "Mouse";
    public static readonly string touchScreen = "Touchscreen" ;
    static readonly string[] DirectionKeyNames = { "down", "up", "left", "right" };

    /// <summary>
    /// テクスチャ設定
    /// </summary>
    public string DeviceLayoutName { get; private set; } = string.Empty;

    [SerializeField] private bool _enableIconChange = true;
    public bool enableIconChange => _enableIconChange;

    [SerializeField] private InputActionAsset _inputActionAsset;

    private Subject<string> _onChangeIcon = new Subject<string>();
    public ISubject<string> onChangeIcon => _onChangeIcon;

    /// <summary>
    /// Pushes true on every frame in which some action triggers, whether or not the device changed.
    /// </summary>
    private Subject<bool> _onTutorialInputReset = new Subject<bool>();
    public ISubject<bool> onTutorialInputReset => _onTutorialInputReset;







    async UniTask Icons_PS4()
    {
        Debug.Log("Icons_PS4");
        GamePadObject obje = await Addressables.LoadAssetAsync<GamePadObject>("Icons_PS4").ToUniTask();
        ps4 = obje;
    }

    async UniTask Icons_PS5()
    {
        Debug.Log("Icons_PS5");
        GamePadObject obje = await Addressables.LoadAssetAsync<GamePadObject>("Icons_PS5").ToUniTask();
        ps5 = obje;
    }

    async UniTask Icons_Switch()
    {
        Debug.Log("Icons_Switch");
        GamePadObject obje = await Addressables.LoadAssetAsync<GamePadObject>("Icons_Switch").ToUniTask();
        nSwitch = obje;
    }

    async UniTask Icons_Xbox()
    {
        Debug.Log("Icons_Xbox");
        GamePadObject obje = await Addressables.LoadAssetAsync<GamePadObject>("Icons_Xbox").ToUniTask();
        xbox = obje;
    }

    async UniTask Icons_Keyboard()
    {
          Debug.Log("Icons_Keyboard");
        KeyboardObject obje = await Addressables.LoadAssetAsync<KeyboardObject>("Icons_Keyboard").ToUniTask();
        keyboard = obje;
    }


    void Start()
    {
        //キーボードは直接キー入力されるため未登録のキーに対応できるように正規表現を使用
        Regex keyRegex = new Regex(@"\d");
        // As a reactive property, path only notifies when its value changes, so pressing the same
        // control again does not repeat the device check.
        StringReactiveProperty path = new StringReactiveProperty();

        (
            from x in this.UpdateAsObservable()
            select _inputActionAsset.actionMaps.SelectMany(x => x.actions).FirstOrDefault(x => x.triggered) into x
            where x != null
            select x
            ).Subscribe(x =>
            {
                // activeControl can be null, which gives a null path that the filter below drops.
                path.Value = x.activeControl?.path;
                _onTutorialInputReset.OnNext(true);
            });

        (
            from x in path
            where !string.IsNullOrEmpty(x)
            select x
            ).Where(x =>
            {
                // A path such as "/Keyboard/space" splits into "", "Keyboard", "space", so index 1
                // is the layout name. The loop then strips trailing digits, so "Gamepad1" becomes
                // "Gamepad".
                var splitId = x.Split('/');
                if (!splitId.Any()) return false;
                var length = splitId[1].Length;
                var removeNum = 0;
                for (var i = length - 1; i >= 0; i--)
                {
                    if (!keyRegex.IsMatch(splitId[1].Substring(i, 1))) break;
                    removeNum++;
                }
                if(removeNum > 0 && splitId[1].Length >= removeNum) splitId[1] = splitId[1].Remove(splitId[1].Length - removeNum);
                // Touchscreen input leaves the device as it is; any other new layout name replaces
                // it.
                if (DeviceLayoutName != splitId[1] && splitId[1] != touchScreen)
                {
                    // このゲームでは key と mouse アイコンはないので
                    if (splitId[1] == mouse)
                    {
                        DeviceLayoutName = keyboardName;
                    }
                    else
                    {
                        DeviceLayoutName = splitId[1];
                    }
                }
                // This always passes, so every new control path notifies subscribers even when the
                // device did not change.
                return true;
            }).Subscribe(_ => _onChangeIcon.OnNext(DeviceLayoutName));
    }

    /// <summary>
    /// XboxICon設定
    /// </summary>
    public Sprite GetXboxICon(string path)
    {
        return xbox.GetSprite(path);
    }

    /// <summary>
    /// PS4ICon設定
    /// </summary>
    public Sprite GetPS4ICon(string path)
    {
        return ps4.GetSprite(path);
    }

    /// <summary>
    /// PS5ICon設定
    /// </summary>
    public Sprite GetPS5ICon(string path)
    {
        return ps5.GetSprite(path);
    }

    public Sprite GetSwitchIcon(string path)
    {
        return nSwitch.GetSprite(path);
    }

    /// <summary>
    /// KeyBoardICon設定
    /// </summary>
    public Sprite GetKeyboardIcon(string path)
    {
        return keyboard.GetSprite(path);
    }

    //ControllerIconが対応するパスが特殊なため変換が必要
    public static string ConvertDirectionKeyPath(string path)
    {
        // For "<Gamepad>/dpad/up" the last segment matches "up" (case is ignored), so "dpad/up" is
        // returned. For "<Gamepad>/buttonSouth" only "buttonSouth" is returned.
        var paths = path.Split('/');
        foreach (var direction in DirectionKeyNames)
        {
            if (paths.LastOrDefault().Equals(direction, StringComparison.OrdinalIgnoreCase))
            {
                return string.Join("/", paths.Skip(paths.Length - 2));
            }
        }
        return paths.LastOrDefault();
    }

    public void InvokeOnChangeIcon(string deviceLayoutName)
    {
        // Sets the device directly, without the touchscreen and mouse rules that Start applies.
        DeviceLayoutName = deviceLayoutName;
        _onChangeIcon.OnNext(deviceLayoutName);
    }
}
