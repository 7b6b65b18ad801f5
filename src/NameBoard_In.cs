/*
 * Plain data for one name board: side, type, three text lines, icon and auto-fade time.
 */
using UnityEngine;

public class NameBoard_In {
    public ENAMEBOARD eNAMEBOARD;
    public ENAMEBOARDTYPE eNAMEBOARDTYPE;
    public string Aka_Guild;
    public string Name;
    public string Type;
    public Sprite Icon;
    public float FadeDuration;
}
