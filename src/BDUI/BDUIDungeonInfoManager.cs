/*
 * Shows the current quest and floor in a header text and rebuilds a row of star prefabs under a
 * panel, one star per difficulty point. SetTitle gets all its values from a
 * BDUIDungeonInfoManager_in bundle.
 */
using TMPro;
using UnityEngine;

namespace BDUI
{
    public class BDUIDungeonInfoManager : SingletonMonoBehaviour<BDUIDungeonInfoManager>
    {
        [SerializeField] GameObject _textDungeonName = null;
        [SerializeField] GameObject _difficultyPanel = null;
        public void SetTitle(BDUIDungeonInfoManager_in bDUIDungeonInfoManager_In)
        {
            //現在クエストの挿入
            string temp = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, bDUIDungeonInfoManager_In.quest.ID.ToString());
            StringConv strConv = new StringConv();
            strConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_FLOOR_START);
            strConv.VALUE = bDUIDungeonInfoManager_In.floor.ToString();
            temp += SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(strConv);
            _textDungeonName.GetComponent<TextMeshProUGUI>().text = temp;

            //パネル数値の挿入
            foreach (Transform child in _difficultyPanel.transform)
            {
                // Destroy is deferred to the end of the frame, so the old stars are still children
                // while the new ones are added below.
                Destroy(child.gameObject);
            }
            // A difficulty of 0 or less adds no stars. A difficulty of 3 adds three stars.
            for (int i = 0; i < bDUIDungeonInfoManager_In.difficulty; i++)
            {
                GameObject go = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.generalPrefab.Star);
                go.transform.SetParent(_difficultyPanel.transform);
            }
        }
    }
    /// <summary>
    /// Carries the values that SetTitle reads: the quest, the floor number and the star count.
    /// </summary>
    public class BDUIDungeonInfoManager_in
    {
        public QUEST.Quest quest;
        public int floor;
        public int difficulty;
    }
}
