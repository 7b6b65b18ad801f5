/*
 * One row of the records list. Init writes the labelled quest name and clear time and stores the
 * record ID. Touch finds the ScreenClearData object and asks its ClearDataManager to show that
 * record.
 */
using UnityEngine;
using TMPro;

public class ClearSummaryManager : MonoBehaviour
{
    [SerializeField] GameObject _TextClearTime;
    [SerializeField] GameObject _TextClearQuestName;

    private ClearDataManager _clearDataManager;
    [field: SerializeField] private int ClearInfoID { get; set; }
    void Awake()
    {

    }
    public void Init(string Time,string QuestName,int clearID)
    {
        _TextClearQuestName.GetComponent<TextMeshProUGUI>().text = "クエスト名：" + QuestName;
        _TextClearTime.GetComponent<TextMeshProUGUI>().text = "探索完了日時：" + Time;
        ClearInfoID = clearID;
    }
    public void Touch()
    {
        // The object is looked up by name at touch time; GameObject.Find returns null for inactive
        // objects, so the next line would throw then.
        _clearDataManager = GameObject.Find("ScreenClearData").GetComponent<ClearDataManager>();
        _clearDataManager.CreateClearData(ClearInfoID);
    }
}
