/*
 * Holds a clear flag and a UnityEvent, null by default, as input for result handling.
 */
using UnityEngine;
using UnityEngine.Events;

//result用のin
public class ResultManager_in
{
    //クリアフラグ
    public bool GameResult;
	public UnityEvent EndEvent = null;
}
