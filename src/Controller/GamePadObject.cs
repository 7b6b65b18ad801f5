/*
 * Gamepad icon asset whose inspector sprite fields are registered into the base lookup table under
 * control path names and action names. OnEnable calls the base first, so the table list and the
 * SelectSoulbit entry exist. It then adds each button, d-pad, stick and navigation icon. GetSprite
 * in the base class resolves these keys.
 */
using UnityEngine;

namespace Controller
{
    /// <summary>
    /// アイコンが未登録の際はswitch時に初めに記述しているアイコンが読み込まれます。
    /// </summary>
    [CreateAssetMenu(fileName = "GamePad", menuName = "Data/GamePad")]
    public class GamePadObject : ControllerObjectBase
    {
        //=======ButtonSprite==========
        public Sprite buttonSouth;
        public Sprite buttonNorth;
        public Sprite buttonEast;
        public Sprite buttonWest;
        public Sprite startButton;
        public Sprite selectButton;
        public Sprite leftTrigger;
        public Sprite rightTrigger;
        public Sprite leftShoulder;
        public Sprite rightShoulder;
        // 十字キー
        public Sprite dpad;
        public Sprite dpadUp;
        public Sprite dpadDown;
        public Sprite dpadLeft;
        public Sprite dpadRight;
        // スティックキー
        public Sprite leftStick;
        public Sprite rightStick;
        // スティックキー_プレス
        public Sprite leftStickPress;
        public Sprite rightStickPress;

        // 各メニューのタブ移動
        public Sprite LR_Button;
        // 各メニューのTarget項目移動
        public Sprite targetH;
        public Sprite targetV;
        // 各メニューのParty項目移動
        public Sprite partyH;
        public Sprite partyV;
        // 各メニューのparty TabL1R1項目移動
        public Sprite tabL1R1;
        // 各メニューのparty TabL2R2項目移動
        public Sprite tabL2R2;

        /// <summary>
        /// Icons for the Up, Down, Left and Right action keys, registered last in OnEnable.
        /// </summary>
        public Sprite NaviUP;
        public Sprite NaviDown;
        public Sprite NaviLeft;
        public Sprite NaviRight;


        /// <summary> ScriptableObjectの機能で、アセット選択時にテーブルの初期化を行う </summary>
        protected override void OnEnable()
        {
            //==========DefaultTable==========
            base.OnEnable();

            // Keys are control path names such as "buttonSouth" or "dpad/up". Lookups are exact,
            // case-sensitive string matches, so callers must pass this text as written.
            table.Add("buttonSouth", buttonSouth);
            table.Add("buttonNorth", buttonNorth);
            table.Add("buttonEast", buttonEast);
            table.Add("buttonWest", buttonWest);
            table.Add("start", startButton);
            table.Add("select", selectButton);
            table.Add("leftTrigger", leftTrigger);
            table.Add("rightTrigger", rightTrigger);
            table.Add("leftShoulder", leftShoulder);
            table.Add("rightShoulder", rightShoulder);
            // "dpad" is the whole-pad icon, and the four "dpad/..." keys give single directions. A
            // path with no entry falls back to the base default sprite.
            table.Add("dpad", dpad);
            table.Add("dpad/up", dpadUp);
            table.Add("dpad/down", dpadDown);
            table.Add("dpad/left", dpadLeft);
            table.Add("dpad/right", dpadRight);
            table.Add("leftStick", leftStick);
            table.Add("rightStick", rightStick);
            table.Add("leftStickPress", leftStickPress);
            table.Add("rightStickPress", rightStickPress);
            // Action keys use ActionKeyName member names. BattleEscape shows the LR_Button icon
            // rather than a field of its own.
            table.Add(ActionKeyName.BattleEscape.ToString(), LR_Button);
            table.Add(ActionKeyName.TargetH.ToString(), targetH);
            table.Add(ActionKeyName.TargetV.ToString(), targetV);
            table.Add(ActionKeyName.PartyH.ToString(), partyH);
            table.Add(ActionKeyName.TabL1R1.ToString(), tabL1R1);
            table.Add(ActionKeyName.TabL2R2.ToString(), tabL2R2);
            table.Add(ActionKeyName.Up.ToString(), NaviUP);
            table.Add(ActionKeyName.Down.ToString(), NaviDown);
            table.Add(ActionKeyName.Left.ToString(), NaviLeft);
            table.Add(ActionKeyName.Right.ToString(), NaviRight);
            // Sprite fields left empty in the asset are still added, and GetSprite turns them into
            // the default sprite.
            table.Add(ActionKeyName.PartyV.ToString(), partyV);
        }
    }

}
