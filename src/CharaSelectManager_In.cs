/*
 * Holds a completion event plus guild and quest enum values, each starting at the enum's zero
 * value.
 */
using UnityEngine;
using UnityEngine.Events;
public class CharaSelectManager_in
{
    public UnityEvent EndEvent = new UnityEvent();
    public GUILD.EGUILDID eGUILDID = new GUILD.EGUILDID();
    public QUEST.EQUESTTYPE eQUESTTYPE = new QUEST.EQUESTTYPE();
}
