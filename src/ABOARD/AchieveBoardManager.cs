/*
 * Shows a short-lived achievement-unlocked panel. Init fills in a localized heading, the
 * achievement's icon and its name, then fades the panel out and destroys it. Awake caches the
 * system variable master that supplies the fade settings, so Awake must run before Init.
 */
using UnityEngine;
using UnityEngine.UI;
using COMDATA;
using TMPro;
using DG.Tweening;
using SYS;
using AUDIO;

namespace ABOARD
{
    public class AchieveBoardManager : MonoBehaviour
    {
        [SerializeField] GameObject _textAchiveTitle;        // 実績取得タイトル表示テキスト
        [SerializeField] GameObject _textName;       // 名前
        [SerializeField] GameObject _Icon;   // 画像

        private SYS.SystemVariableMaster _systemVariable;                       // システムマスター

        void Awake()
        {
            _systemVariable = GameManager.Ins.systemVariableMaster;
        }

        public void Init(AchieveBoardManager_In viewData)
        {
            _textAchiveTitle.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AM_GET_ACHIVEMENT);
            _Icon.GetComponent<Image>().sprite = viewData.Icon;
            // A zero ICON_SIZE means the prefab's own icon size is kept.
            if(viewData.Achieve.ICON_SIZE != Vector2.zero) { _Icon.GetComponent<RectTransform>().sizeDelta = viewData.Achieve.ICON_SIZE; }
            if (viewData.Achieve.ICON_ADJUST_Y != 0.0f)
            {
                Vector3 pos = _Icon.GetComponent<RectTransform>().localPosition;
                // The offset is added to the icon's current local Y; for example, a prefab Y of 10
                // with ICON_ADJUST_Y of -4 gives 6.
                _Icon.GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y + viewData.Achieve.ICON_ADJUST_Y);
            }
            _textName.GetComponent<TextMeshProUGUI>().text = viewData.Name;
            // The fade starts at once, using the configured WaitTime and ease, and its completion
            // callback destroys the whole panel.
            base.gameObject.GetComponent<CanvasGroup>().DOFade(0.0f, _systemVariable.AchieveVarivable.WaitTime).SetEase(_systemVariable.AchieveVarivable.eASE).OnComplete(() =>
            {
                Destroy(base.gameObject);
            });
        }
    }

    /// <summary>
    /// Carries the achievement record, its icon sprite and its display name into Init.
    /// </summary>
    public class AchieveBoardManager_In
    {
        public ACH.Achieve Achieve;
        public Sprite Icon;
        public string Name;           // 名前
        public int Level;         // レベル
    }
}
