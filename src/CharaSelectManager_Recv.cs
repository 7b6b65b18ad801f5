/*
 * Carries a completion event, character data (null by default) and an index.
 */
using UnityEngine;
using UnityEngine.Events;
public class CharaSelectManager_recv
{
    public UnityEvent EndEvent = new UnityEvent();
	public CHAR.CharaData CharaData = null;
	public int index = 0;
}
