/*
 * Plain data holder that ties a command ID to an effect GameObject and a Magic.
 */
using UnityEngine;
using COMDATA;
using MAGIC;

public class CommandEffect
{
    public COMMANDID CID;
    public GameObject FX;
    public Magic magic;
}
