/*
 * Fills one save/load slot panel in the UI. Awake writes the localized labels. A caller then
 * passes a SaveLoadSlotManager_in to initialized, which adds the slot number to the slot label. It
 * then either shows the new-game text or fills in rank, achievement count, play time and a row of
 * sprite images under the grid. The getters let other code read the slot number, the new-game
 * flag, the selection indicator and the delete button. initialized relies on Awake having run
 * first, because it appends to the label text that Awake sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using COMDATA;
using CALBETEC.UI;
using TMPro;

namespace SAVELOAD
{
    public class SaveLoadSlotManager : MonoBehaviour
    {

        [SerializeField] GameObject _textRankLabel;
        [SerializeField] GameObject _textRank;
        [SerializeField] GameObject _textPlayTimeLabel;
        [SerializeField] GameObject _textPlayTime;
        [SerializeField] GameObject _textSlotLable;
        [SerializeField] GameObject _textSlotNumber;
        [SerializeField] GameObject _textAChiveLogo;
        [SerializeField] GameObject _textAChiveCount;
        [SerializeField] GameObject _gridLayout;
        [SerializeField] GameObject _textNewGame;
        [SerializeField] GameObject _facePleatPrefab;
        [SerializeField] ButtonIndicatorController _selectSlot;
        [SerializeField] GameObject _deleteButton;

        [SerializeField] int Slot { get; set; }


        [SerializeField] bool NewGame { get; set; }

        public ButtonIndicatorController GetButtonIndicatorController() { return _selectSlot; }
        public GameObject GetDeleteButton() { return _deleteButton; }
        public int GetSlot() { return Slot; }
        public bool GetNewGameFlg() { return NewGame; }

        /// <summary>
        /// Runs once per instance before any initialized call, setting the fixed label texts from
        /// the localization table.
        /// </summary>
        void Awake()
        {
            _textPlayTimeLabel.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_E_PLAYTIME);
            _textSlotLable.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_E_SLOT);
            _textRankLabel.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_E_RANK);
            _textNewGame.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_E_NEWGAME);
        }

        /// <summary>
        /// Call once per slot. The number is appended to the text Awake set, so slot 3 gives the
        /// localized slot word followed by " 3". A second call would append the number again.
        /// </summary>
        public void initialized(SaveLoadSlotManager_in saveLoadSlotManager_In)
        {
            _textSlotNumber.GetComponent<TextMeshProUGUI>().text = "";
            _textSlotLable.GetComponent<TextMeshProUGUI>().text += (" " + saveLoadSlotManager_In.Slot.ToString());
            Slot = saveLoadSlotManager_In.Slot;
            // In the new-game branch only the label objects and achievement items are hidden; the
            // rank and play-time value texts are left untouched.
            if (saveLoadSlotManager_In.NewGameFlg == true)
            {
                this.NewGame = true;
                _textNewGame.SetActive(true);
                _textPlayTimeLabel.SetActive(false);
                _textSlotLable.SetActive(true);
                _textRankLabel.SetActive(false);
                _textAChiveLogo.SetActive(false);
                _textAChiveCount.SetActive(false);
            }
            else
            {
                this.NewGame = false;
                _textNewGame.SetActive(false);

                _textRank.GetComponent<TextMeshProUGUI>().text = saveLoadSlotManager_In.Rank.ToString();
                _textAChiveCount.GetComponent<TextMeshProUGUI>().text = saveLoadSlotManager_In.AchiveCount.ToString();
                // PlayTime is read as seconds, so 3725 becomes 01:02:05. The hh specifier shows
                // only the hours part of the span, so whole days are dropped: 90000 seconds shows
                // as 01:00:00.
                TimeSpan result = new TimeSpan(0, 0, saveLoadSlotManager_In.PlayTime);
                _textPlayTime.GetComponent<TextMeshProUGUI>().text = result.ToString(@"hh\:mm\:ss");

                // Each sprite gets a transparent container with two children. The shadow copy,
                // offset by (5,-5) and tinted with the disable colour, is parented first so it
                // draws behind the untinted copy added after it. An empty list creates no images.
                foreach (var sprite in saveLoadSlotManager_In.Sprites)
                {
                    GameObject childImage = new GameObject();
                    GameObject childImageShadow = new GameObject();
                    GameObject childImageOrigin = new GameObject();
                    childImage.transform.SetParent(_gridLayout.transform);
                    childImage.AddComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;

                    childImageShadow.transform.SetParent(childImage.transform);
                    childImageShadow.AddComponent<Image>().sprite = sprite;
                    childImageShadow.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                    childImageShadow.transform.localPosition = new Vector3(5, -5);
                    childImageShadow.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;

                    childImageOrigin.transform.SetParent(childImage.transform);
                    childImageOrigin.AddComponent<Image>().sprite = sprite;
                    childImageOrigin.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                    childImageOrigin.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Plain data passed into initialized. Sprites starts as an empty list, so the loop there has
    /// something to walk even if the caller adds nothing.
    /// </summary>
    public class SaveLoadSlotManager_in
    {
        public bool             NewGameFlg;
        public int              Slot;
        /// <summary>
        /// Seconds of play, turned into a TimeSpan for display.
        /// </summary>
        public int              PlayTime;
        public int              Rank;
        public int              AchiveCount;
        public List<Sprite>     Sprites = new List<Sprite>();
    }
}
