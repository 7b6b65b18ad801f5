using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
/// <summary>
/// Keeps target objects for repositioning per command; SetPos has an empty body and moves nothing.
/// </summary>
public class AdjustPosManager : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> _targets;
    public void SetPos(COMDATA.COMMANDID cOMMANDID)
    {

    }
}
