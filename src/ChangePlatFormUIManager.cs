/*
 * Holds a serialized button flag set in the Inspector; Awake is empty.
 */
using DG.Tweening;
using UnityEngine;

using COMDATA;
using TMPro;


public class ChangePlatFormUIManager : MonoBehaviour
{
   
    /// <summary>ボタンのフラグ</summary> 
    [SerializeField] bool MobileButtonFlg;

    void Awake()
    {

    }


}
