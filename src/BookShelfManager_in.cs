/*
 * Carries the inputs for a bookshelf screen: its mode, a character, a character select manager, a
 * slot (default -1) and end events.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class BookShelfManager_in
{
    public EBookShelfMode EBook; 
    public CHAR.CharaData GrowCharaData;
    public UnityEvent endEvent;
    public CharaSelectManager charaSelectManager;
    public int slot = -1;
    /// <summary>
    /// 終了時に実行するUnityEvent
    /// </summary>
    public UnityEvent EndEventUI = new UnityEvent();
}
