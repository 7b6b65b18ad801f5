/*
 * Fills one achievement row and its description board. Init looks up the matching acquired record,
 * matching on achievement ID alone for shared rows and also on character ID for character rows.
 * The record's level becomes the rank, which is clamped to the last RankValue index and used to
 * pick the target shown as the name, the slider and the count. When the rank equals the RankValue
 * count, the row is marked complete. ShowDescriptionBoard repeats the same lookup to show the
 * reward of that rank, anchored to the AchieveManager's object. CreStar rebuilds the star icons,
 * and AchivementBarManager_In is the data that AchieveManager hands to Init.
 */
using UnityEngine;
using UnityEngine.UI;
using COMDATA;
using SYS;
using System.Collections.Generic;
using System;
using UnityEngine.Rendering.Universal;

namespace ACH
{
    public class AchivementBarManager : MonoBehaviour
    {
        [SerializeField] private Slider _slider;

        [SerializeField] private GameObject _textName;
        [SerializeField] private GameObject _textRate;
        [SerializeField] private GameObject _imageToropy;
        [SerializeField] private GameObject _textCount;

        [SerializeField] private GameObject _panelGridLayout;
        [SerializeField] private GameObject _textComplete;

        /// <summary>
        /// Stars created by the last CreStar call. They are destroyed on the next call.
        /// </summary>
        private List<GameObject> _starObjs = new List<GameObject>();

        /// <summary>
        /// Kept from Init so ShowDescriptionBoard can repeat the same lookup later.
        /// </summary>
        AchivementBarManager_In _achivementBarManager_In;

        public void Init(AchivementBarManager_In viewData)
        {
            _achivementBarManager_In = viewData;

            // A character row's rate reads that character's own record and clears.
            float rate = viewData.RecordData.GetAchieveRatio(viewData.achieve, viewData.eCHARAID);

            Achieve ach = viewData.achieve;

            // Stay at 0 when there is no record, so RankValue must have at least one entry,
            // because RankValue[0] is read below.
            int index = 0;
            int rank = 0;
            int maxRank = 0;

            AcquiredAchieveRecod ac = null;
            if (viewData.eCHARAID == CHAR.ECHARAID.CH_None)
            {
                ac = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == viewData.achieve.ID);
            }
            else
            {
                ac = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == viewData.achieve.ID && ac.ECHARAID == viewData.eCHARAID);
            }

            maxRank = viewData.achieve.RankValue.Count;

            if (ac != null)
            {
                rank = ac.ACHIVE_LEVEL;

                // The rank is clamped to the last valid index. For example, with 3 rank values,
                // level 3 gives index min(3, 2) = 2, and level 1 gives index 1, which shows the
                // second rank's target.
                index = ach.RankValue.Count - 1;

                index = Mathf.Min(rank, index);
            }

            AchieveRankValue achievedValue = viewData.achieve.RankValue[index];

            _imageToropy.GetComponent<Image>().sprite = viewData.achieve.ICON;
            _imageToropy.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;

            // A zero ICON_SIZE keeps the prefab's size.
            if (viewData.achieve.ICON_SIZE != Vector2.zero)
            {
                _imageToropy.GetComponent<RectTransform>().sizeDelta = viewData.achieve.ICON_SIZE;
            }

            if (viewData.achieve.ICON_ADJUST_Y != 0)
            {
                var pos = _imageToropy.GetComponent<RectTransform>().localPosition;
                // The two-argument Vector3 constructor sets z to 0.
                _imageToropy.GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y + viewData.achieve.ICON_ADJUST_Y);
            }

            StringConv stringConv = new StringConv();

            stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, ach.ID.ToString());
            // Until this achievement is complete, its name uses the AC_QUEST_SUCSESS_Q text
            // instead of its own.
            if (ach.ID == EACHIEVE.AC_QUEST_SUCSESS_LAV_ZERO && rank != maxRank)
            {
                stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, EACHIEVE.AC_QUEST_SUCSESS_Q.ToString());
            }

            // Only character rows fill in CHARA_NAME.
            if (viewData.eCHARAID != CHAR.ECHARAID.CH_None)
                stringConv.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, viewData.eCHARAID.ToString());

            stringConv.DIFFICULTY = SingletonMonoBehaviour<UtilityManager>.Ins.MakeDifficultyString(ach.RankValue[index].eDEFFID);
            stringConv.VALUE = ach.RankValue[index].Value.ToString();

            string name = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv, false);

            GetTextMeshProUGUI(_textName).text = name;
            // The slider and count compare recorded progress with the current rank's target. For
            // example, a value of 7 against a target of 10 shows "7/10".
            _slider.maxValue = achievedValue.Value;
            _slider.value = viewData.RecordData.GetAchieveValue(ach, viewData.eCHARAID);
            GetTextMeshProUGUI(_textRate).text = rate + "%";
            GetTextMeshProUGUI(_textCount).text = viewData.RecordData.GetAchieveValue(ach, viewData.eCHARAID) + "/" + ach.RankValue[index].Value.ToString();

            // Complete only when the level equals the RankValue count. A row without a record has
            // rank 0 and stays incomplete. Completion greys the background to 0.5, shows the
            // finished text and switches the icon from the disable color to the enable color.
            if(rank == maxRank)
            {
                gameObject.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                _textComplete.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_START_TUTORIAL_FINISH);
                
                _imageToropy.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
                _textComplete.SetActive(true);
            }
        }

        private TMPro.TextMeshProUGUI GetTextMeshProUGUI(GameObject obj)
        {
            return obj.GetComponent<TMPro.TextMeshProUGUI>();
        }

        /// <summary>
        /// 星出します
        /// </summary>
        /// <param name="total"></param>
        /// <param name="max"></param>
        public void CreStar(int total , int max = 0)
        {
            foreach(GameObject g in _starObjs)
            {
                if(g != null)
                {
                    Destroy(g);
                }
            }
            _starObjs.Clear();

            GameObject obj = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.generalPrefab.AchiveStar;

            for (int i = 0; i < max; i++)
            {
                GameObject star = Instantiate(obj);
                star.transform.SetParent(_panelGridLayout.transform);
                star.transform.localPosition = Vector3.zero;

                if(i >= total)
                {
                    //off
                    star.GetComponent<AchiveStarManager>().SetDisable();
                }

                _starObjs.Add(star);
            }
        }

        /// <summary>
        /// 解説を表示する
        /// </summary>
        public void ShowDescriptionBoard()
        {
            Debug.Log("=> ShowDescriptionBoard()");

            DBOARD.DescriptionBoardViewData DescriptionBoardViewData = new DBOARD.DescriptionBoardViewData();

            float rate = _achivementBarManager_In.RecordData.GetAchieveRatio(_achivementBarManager_In.achieve, CHAR.ECHARAID.CH_None);

            Achieve ach = _achivementBarManager_In.achieve;
            int index = 0;
            int rank = 0;
            int maxRank = 0;

            AcquiredAchieveRecod ac = null;
            // Same record lookup and index clamp as in Init, so the board shows the reward of the
            // same rank the row displays.
            if (_achivementBarManager_In.eCHARAID == CHAR.ECHARAID.CH_None)
            {
                ac = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == _achivementBarManager_In.achieve.ID);
            }
            else
            {
                ac = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == _achivementBarManager_In.achieve.ID && ac.ECHARAID == _achivementBarManager_In.eCHARAID);
            }

            if (ac != null)
            {
                rank = ac.ACHIVE_LEVEL;

                index = ach.RankValue.Count - 1;

                index = Mathf.Min(rank, index);
            }

            AchieveRankValue achievedValue = _achivementBarManager_In.achieve.RankValue[index];

            string name;

            StringConv stringConv = new StringConv();
            // The board title uses the reward title text. format is replaced below with the magic
            // or amulet template.
            name = stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ACHIVE_REWARD_TITLE.ToString());

            string desc = "";

            // The reward amulet for the current rank, or null when none matches.
            AMULET.Amulet amulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(an => an.ID == achievedValue.REWARD_AMURET_ID);

            // AC_SEVENTH shows a magic reward text and never uses the amulet, so a null amulet is
            // still shown on the board for it.
            if (ach.ID == EACHIEVE.AC_SEVENTH)
            {
                stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_MAGIC.ToString());
                stringConv.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, MAGIC.EMAGICID.MG_ShitienRyuNoChikara_1.ToString());
            }
            else
            {
                // For every other achievement, no matching amulet means no board is shown.
                if (amulet == null)
                {
                    Debug.Log($"=> ShowDescriptionBoard() {_achivementBarManager_In.achieve.ID} amulet = null");
                    return;
                }

                stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_AMULET.ToString());
                stringConv.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, amulet.ID.ToString());

                // Set only on this branch; it is compared with rank just below.
                maxRank = _achivementBarManager_In.achieve.RankValue.Count;
                // Until the achievement is complete, the AM_ACHIVE_14 reward shows the locked
                // description instead of its name.
                if (amulet.ID == AMULET.EAMULETID.AM_ACHIVE_14 && rank != maxRank)
                {
                    stringConv.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOCKD_DESCRIPTION);
                }
            }

            string effect = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv, false); ;

            DescriptionBoardViewData.Type = COMDATA.EBOARD.OTHER;
            DescriptionBoardViewData.Name = name;
            DescriptionBoardViewData.Desc = desc;
            DescriptionBoardViewData.Effect = effect;
            DescriptionBoardViewData.EffectColor = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffectColor(amulet);
            DescriptionBoardViewData.Episode = "";
            DescriptionBoardViewData.Amulet = amulet;

            // The board is anchored to the list screen's object at the bottom-right board
            // position.
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(DescriptionBoardViewData, AchieveManager.Ins.gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_BOTTOMRIGHT);

        }
    }
    /// <summary>
    /// Built by AchieveManager.CreateAchieveObject. CH_None in eCHARAID marks a row that is not
    /// tied to a character.
    /// </summary>
    public class AchivementBarManager_In
    {
        public Achieve achieve;
        public ArchiveRecordData RecordData;
        public CHAR.ECHARAID eCHARAID;
    }
}
