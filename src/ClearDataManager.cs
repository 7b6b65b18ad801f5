using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

/// <summary>
/// Records screen: lists every cleared quest and shows the details of the selected one.
/// </summary>
public class ClearDataManager : MonoBehaviour
{
    private TimerManager _timerManager;
    private GameManager _gameManager;

    [SerializeField] private GameObject _textClearInfo;
    [SerializeField] List<GameObject> _clearCharaDatas;
    [SerializeField] GameObject _listClearQuestSummaryPrefab;

    private GameObject _listClearQuestSummary;
    private List<GameObject> _listClearQuestSummarys = new List<GameObject>();
    private Vector3 _summaryPos = new Vector3(-50, -150, 0);
    private const float _summaryPos_offset = -150;
    private const int CHARAMAX = 3;
    [SerializeField] GameObject _ScrollViewContent;

    /// <summary>
    /// The summary list is built right after the debug records are added (only when the
    /// CLEARDATA_DEBUG symbol is defined), so those records appear in it.
    /// </summary>
    void Awake()
    {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _timerManager = GameObject.Find("TimerManager").GetComponent<TimerManager>();
#if CLEARDATA_DEBUG
        DbgSaveDateCreate();
#endif
        CreateClearQuestSummaryPrefab();
        _textClearInfo.GetComponent<TextMeshProUGUI>().text = "";
    }

    /// <summary>
    /// Shows the record whose ClearInfoID matches. If no record matches, Find returns null and the
    /// quest lookup throws.
    /// </summary>
    public void CreateClearData(int ClearInfoID)
    {
        ClearQuestData cleartData = new ClearQuestData();
        cleartData = _gameManager.GetSaveData().ClearQuestDatas.Find((cq) => cq.ClearInfoID == ClearInfoID);
        var quest = _gameManager.questMaster.Quests.Find((qe) => qe.ID == cleartData.eQUESTID);
        // The quest name and the clear time are joined with no separator.
        _textClearInfo.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, quest.ID.ToString()) + cleartData.ClearTime.ToString();
        int listcount = 0;
        cleartData.charaData.ForEach((ch) =>
        {
            // Party members beyond the panels available are counted but not shown.
            if (_clearCharaDatas.Count > listcount)
            { 
                _clearCharaDatas[listcount].SetActive(true);
                _clearCharaDatas[listcount].GetComponent<ClearCharaDataManager>().SetCharaData(ch);
            }
            listcount++;
        });
        // Hides unused panels; with CHARAMAX 3, a record holding one member hides panels 1 and 2.
        while (CHARAMAX > listcount)
        {
            _clearCharaDatas[listcount].SetActive(false);
            listcount++;
        }
    }

    /// <summary>
    /// Creates one summary row per saved clear record, under the scroll content.
    /// </summary>
    private void CreateClearQuestSummaryPrefab()
    {
        _gameManager.GetSaveData().ClearQuestDatas.ForEach((ch) =>
        {
            _listClearQuestSummary = Instantiate(_listClearQuestSummaryPrefab);
            _listClearQuestSummary.transform.SetParent(_ScrollViewContent.transform);
            // Position and scale are reset after SetParent, because SetParent keeps the world
            // transform by default.
            _listClearQuestSummary.transform.localPosition = new Vector3(0, 0, 0);
            _listClearQuestSummary.transform.localScale = new Vector3(1, 1, 1);
            var quest = _gameManager.questMaster.Quests.Find((qe) => qe.ID == ch.eQUESTID);
            _listClearQuestSummary.GetComponent<ClearSummaryManager>().Init
                (
                ch.ClearTime.ToString("yyyy/MM/dd/ hh:mm:ss"),
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, quest.ID.ToString()),
                ch.ClearInfoID
                );
            _listClearQuestSummarys.Add(_listClearQuestSummary);
        });
    }
    /// <summary>
    /// Closing the screen destroys the whole object, including its spawned summary rows.
    /// </summary>
    void Terminate()
    {
        Destroy(gameObject);
    }

    // デバッグ用
    public CHAR.CharaData DBGcharaData = new CHAR.CharaData();
    public CHAR.CharaData DBGcharaData2 = new CHAR.CharaData();
    public CHAR.CharaData DBGcharaData3 = new CHAR.CharaData();
    public CHAR.CharaData DBGcharaData4 = new CHAR.CharaData();
    public ClearQuestData clearQuestData = new ClearQuestData();
    public ClearQuestData clearQuestData2 = new ClearQuestData();
    /// <summary>
    /// Appends two fixed records to the save data every time Awake runs with CLEARDATA_DEBUG defined,
    /// so reopening the screen adds them again.
    /// </summary>
    private void DbgSaveDateCreate()
    {
        clearQuestData.ClearInfoID = 0;
        clearQuestData.eQUESTID = QUEST.EQUESTID.QS_Q000;
        clearQuestData.ClearTime = DateTime.Now;
        DBGcharaData.PlayerData.eCHARAID = CHAR.ECHARAID.CH_Natsu;
        DBGcharaData.PlayerData.currentLacryma.Hp = 110;
        DBGcharaData.PlayerData.currentLacryma.Mp = 4;
        DBGcharaData.PlayerData.currentLacryma.MpGain = 3;
        DBGcharaData.PlayerData.currentLacryma.Atk = 10;
        DBGcharaData.PlayerData.currentLacryma.Def = 7;
        DBGcharaData.PlayerData.currentLacryma.Atk = 15;
        DBGcharaData.PlayerData.currentLacryma.Spd = 20;
        DBGcharaData.PlayerData.currentLacryma.Luc = 30;
        clearQuestData.charaData.Add(DBGcharaData);
        DBGcharaData3.PlayerData.eCHARAID = CHAR.ECHARAID.CH_Gray;
        DBGcharaData3.PlayerData.currentLacryma.Hp = 120;
        DBGcharaData3.PlayerData.currentLacryma.Mp = 4;
        DBGcharaData3.PlayerData.currentLacryma.MpGain = 3;
        DBGcharaData3.PlayerData.currentLacryma.Atk = 20;
        DBGcharaData3.PlayerData.currentLacryma.Def = 17;
        DBGcharaData3.PlayerData.currentLacryma.Atk = 25;
        DBGcharaData3.PlayerData.currentLacryma.Spd = 20;
        DBGcharaData3.PlayerData.currentLacryma.Luc = 34;
        clearQuestData.charaData.Add(DBGcharaData3);
        DBGcharaData4.PlayerData.eCHARAID = CHAR.ECHARAID.CH_Erza;
        DBGcharaData4.PlayerData.currentLacryma.Hp = 140;
        DBGcharaData4.PlayerData.currentLacryma.Mp = 4;
        DBGcharaData4.PlayerData.currentLacryma.MpGain = 3;
        DBGcharaData4.PlayerData.currentLacryma.Atk = 30;
        DBGcharaData4.PlayerData.currentLacryma.Def = 117;
        DBGcharaData4.PlayerData.currentLacryma.Atk = 25;
        DBGcharaData4.PlayerData.currentLacryma.Spd = 22;
        DBGcharaData4.PlayerData.currentLacryma.Luc = 34;
        clearQuestData.charaData.Add(DBGcharaData4);


        _gameManager.GetSaveData().ClearQuestDatas.Add(clearQuestData);

        clearQuestData2.ClearInfoID = 1;
        clearQuestData2.eQUESTID = QUEST.EQUESTID.QS_Q000;
        clearQuestData2.ClearTime = DateTime.Now;
        DBGcharaData2.PlayerData.eCHARAID = CHAR.ECHARAID.CH_Gray;
        clearQuestData2.charaData.Add(DBGcharaData2);

        _gameManager.GetSaveData().ClearQuestDatas.Add(clearQuestData2);
    }

    public void TouchReturn()
    {
        _gameManager.GetScreenObject(COMDATA.ESCREEN.GUILD).SetActive(true);
        Terminate();
    }
}
