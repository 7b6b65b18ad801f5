/*
 * Builds one panel per lacrima entry in the master data under this object and hides all except
 * LIFE. Changes are shown by sliding a panel in, animating its count and adding the change to the
 * save data. Panels that slide in are stacked vertically by offsetCount, and ResetLacrima slides
 * them back out one after another and restarts the stack. Init must run before the other methods,
 * which use the save and variable data it caches.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DUNGEON;
using QUEST;
using SYS;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BDUILacrimaManager : SingletonMonoBehaviour<BDUILacrimaManager>
{
    [SerializeField] GameObject _lacrimaPanelPrefab;
    GameObject _bDUISystemMessage;
    BDUISystemMessage _systemMessage;

    SaveData _saveData;
    BDUIManager _bDUIManager;
    LA.LacrimaMaster _lacrimaMaster;
    SYS.SystemVariableMaster _systemVariableMaster;
    SYS.BDUILacrimaVariable _bDUILacrimaVariable;
    List<LacrimaPrefab> lacrimaPrefabs = new List<LacrimaPrefab>();

    /// <summary>
    /// Counts panels slid in since the last ResetLacrima; the first is placed at y 0, the second at
    /// ViewPosY_Offset, the third at twice that.
    /// </summary>
    int offsetCount = 0;
    public void Init()
    {
        _saveData = GameManager.Ins.GetSaveData();
        _bDUIManager = BDUIManager.Ins;
        _lacrimaMaster = GameManager.Ins.lacrimaMaster;
        _systemVariableMaster = GameManager.Ins.systemVariableMaster;
        _bDUILacrimaVariable = _systemVariableMaster.ScreenBDUI.BDUILacrimaVariable;

        _lacrimaMaster.Lacrimas.ForEach(la =>
        {
            var lacrima = new LacrimaPrefab();
            lacrima.lacrimaobj = Instantiate(_lacrimaPanelPrefab);
            lacrima.lacrimaobj.transform.SetParent(gameObject.transform, false);
            lacrima.eLACRIMAID = la.ID;
            var spr = SetLacrima(la.ICON);
            lacrima.lacrimaobj.GetComponent<LacrimaPanelManager>().Initialized(spr, 0, GameManager.Ins);

            var lacrimaDate = new LacrimaData();
            if (la.ID != LA.ELACRIMAID.LIFE)
                lacrima.lacrimaobj.SetActive(false);
            lacrimaPrefabs.Add(lacrima);
            lacrimaDate.eLACRIMAID = la.ID;
            lacrimaDate.Number = 0;
            // Runs each new panel through GetLacrima with zero, so it is placed, slid in and
            // counted in offsetCount like any change, while the saved Number and TotalLacrimaNum
            // stay as they are.
            GetLacrima(lacrimaDate, EFFECTTYPE.NONE);
            return;
        });

        var questID = DungeonManager.Ins.GetQUESTID();
        var questType = GameManager.Ins.questMaster.Quests.Find(qu => qu.ID == questID).eQUESTTYPE;
        // Only MULTI and MUGEN quests move the whole panel group to LacrimaObjPos; other quest
        // types keep the scene position.
        switch (questType)
        {
            case QUEST.EQUESTTYPE.MULTI:
                gameObject.transform.localPosition = _systemVariableMaster.ScreenBDUI.BDUILacrimaVariable.LacrimaObjPos;
                break;
            case QUEST.EQUESTTYPE.MUGEN:
                gameObject.transform.localPosition = _systemVariableMaster.ScreenBDUI.BDUILacrimaVariable.LacrimaObjPos;
                break;              
        }
    }

    /// <summary>
    /// Returns the given icon unchanged unless the current quest is MULTI, in which case every
    /// panel gets the shared red icon.
    /// </summary>
    public Sprite SetLacrima(Sprite sprite)
    {
        var icon = sprite;
        var saveData = GameManager.Ins.GetSaveData();
        var questID = DungeonManager.Ins.GetQUESTID();
        var questType = GameManager.Ins.questMaster.Quests.Find(qu => qu.ID == questID).eQUESTTYPE;
        switch (questType)
        {
            case QUEST.EQUESTTYPE.MULTI:
                icon = GameManager.Ins.systemVariableMaster.SystemImage.ImageLacrimaREDIcon;
                break;
            case QUEST.EQUESTTYPE.MUGEN:
                break;
        }
        return icon;
    }

    /// <summary>
    /// リアクションオブジェクトを表示する
    /// </summary>
    /// <param name="lacrimaData">ラクリマのIDと増やしたい数</param>
    /// <returns>増やした数。減らすなら-が付く</returns>
    public int GetLacrima(LacrimaData lacrimaData, EFFECTTYPE eFFECTTYPE)
    {
        // Both lookups go by ID, so the panel list and the saved list must each hold an entry for
        // that ID.
        LacrimaPrefab lacrimaPrefab = lacrimaPrefabs.Find(lp => lp.eLACRIMAID == lacrimaData.eLACRIMAID);
        LacrimaData saveData = _saveData.lacrimaDatas.Find(ld => ld.eLACRIMAID == lacrimaData.eLACRIMAID);

        // A panel that is already shown keeps its slot; only a hidden one takes the next stack
        // slot, starting at the default X.
        if (!lacrimaPrefab.moveFlg)
        {
            var posY = _bDUILacrimaVariable.ViewPosY_Offset * offsetCount;
            lacrimaPrefab.lacrimaobj.transform.localPosition = new Vector3(_bDUILacrimaVariable.ViewPosXDefault, posY);
            offsetCount++;
        }

        lacrimaPrefab.lacrimaobj.transform.DOLocalMoveX(_bDUILacrimaVariable.ViewPosX, _bDUILacrimaVariable.MoveWaitTime);
        // SetCount gets the saved number from before the change. For example, a saved 3 with a
        // change of -2 animates from 3 by -2, then the save becomes 1 and TotalLacrimaNum stays
        // unchanged, since only gains add to it.
        lacrimaPrefab.lacrimaobj.GetComponent<LacrimaPanelManager>().SetCount(saveData.Number, lacrimaData.Number, eFFECTTYPE, _bDUILacrimaVariable.CountWaiteTime);

        //ラクリマ増やす
        saveData.Number += lacrimaData.Number;
        //ラクリマ入手した場合
        if (0 < lacrimaData.Number)
            saveData.TotalLacrimaNum += lacrimaData.Number;

        // Marks the panel as shown so ResetLacrima will slide it out.
        lacrimaPrefab.moveFlg = true;


        return lacrimaData.Number;
    }


    /// <summary>
    /// ラクリマ回復リアクションに使う用
    /// ※特殊処理です
    /// </summary>
    public void ClearLacrima(bool noview = false)
    {
        LacrimaPrefab lacrimaPrefab = lacrimaPrefabs.Find(lp => lp.eLACRIMAID == LA.ELACRIMAID.LIFE);
        LacrimaData saveData = _saveData.lacrimaDatas.Find(ld => ld.eLACRIMAID == LA.ELACRIMAID.LIFE);
        var lacrimaData = new LacrimaData();

        lacrimaData.eLACRIMAID = LA.ELACRIMAID.LIFE;
        // Turns the whole saved LIFE count into a decrement, e.g. 5 becomes -5. With noview the
        // count drops to zero with no animation. TotalLacrimaNum is left alone and the panel is
        // not moved, but it is still flagged as shown.
        lacrimaData.Number = -saveData.Number;
        if (!noview)
            lacrimaPrefab.lacrimaobj.GetComponent<LacrimaPanelManager>().SetCount(saveData.Number, lacrimaData.Number, EFFECTTYPE.DECREMENT, _bDUILacrimaVariable.CountWaiteTime);
        saveData.Number = 0;
        lacrimaPrefab.moveFlg = true;
    }

    public void ResetTextColor(LA.ELACRIMAID eLACRIMAID)
    {
        LacrimaPrefab lacrimaPrefab = lacrimaPrefabs.Find(lp => lp.eLACRIMAID == eLACRIMAID);
        var color = _systemVariableMaster.SystemColor.SystemColorTextDefult;
        lacrimaPrefab.lacrimaobj.GetComponent<LacrimaPanelManager>().SetTextColor(color);
    }

    public void GrowthCommit(LA.ELACRIMAID eLACRIMAID)
    {
        LacrimaPrefab lacrimaPrefab = lacrimaPrefabs.Find(lp => lp.eLACRIMAID == eLACRIMAID);
        lacrimaPrefab.lacrimaobj.GetComponent<LacrimaPanelManager>().GrowthCommit();
    }

    public void ResetLacrima()
    {
        // Starts at 1, so the first shown panel waits one MoveRigetWaitTime, the second two, and
        // so on; hidden panels do not advance the count.
        int count = 1;
        foreach (var prefab in lacrimaPrefabs)
        {
            if(prefab.moveFlg)
                StartCoroutine(MoveLacrima(prefab, _bDUILacrimaVariable.MoveRigetWaitTime * count++));
        }
        // Reset at once, so GetLacrima calls made while panels are still sliding out restack from
        // the first slot.
        offsetCount = 0;
    }

    IEnumerator MoveLacrima(LacrimaPrefab la, float wait)
    {
        yield return new WaitForSeconds(wait);
        la.lacrimaobj.transform.DOLocalMoveX(_bDUILacrimaVariable.ViewPosX_Right, _bDUILacrimaVariable.MoveRigetWaitTime).
            OnComplete(() => la.lacrimaobj.transform.DOLocalMoveX(_bDUILacrimaVariable.ViewPosXDefault, _bDUILacrimaVariable.MoveWaitTime));
        // Cleared as soon as the tweens start, not when they end, so a GetLacrima during the
        // slide-out places the panel again and slides it back in.
        la.moveFlg = false;
    }

}

/// <summary>
/// Pairs a lacrima ID with its panel object and whether that panel is currently slid in.
/// </summary>
public class LacrimaPrefab
{
    public LA.ELACRIMAID eLACRIMAID;
    public GameObject lacrimaobj;
    public bool moveFlg = false;
}
