/*
 * Holds the inspector-assigned UI references for an ability panel and, once the component wakes,
 * caches the shared game data it reads from the scene's GameManager object. The serialized fields
 * are wired in the Unity editor, while the masters and save data are fetched at runtime.
 */
using ABILITY;
using ABILITYTABLE;
using CHAR;
using COMDATA;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class RestAbilityManager : MonoBehaviour
{
    [SerializeField] private GameObject _buttonGet;
    [SerializeField] private GameObject _textButtonGet;

    [SerializeField] private GameObject _textName;
    [SerializeField] private GameObject _textDescription;

    [SerializeField] private GameObject _panelCost;
    [SerializeField] private GameObject _abilityCostPrefab;

    [SerializeField] private GameObject _imageCommit;
    [SerializeField] private GameObject _imageLeftLine;
    [SerializeField] private GameObject _imageRightLine;

    [SerializeField] private GameObject _getFxPrefab;

    [SerializeField] private GameObject _panelCondition;
    [SerializeField] private GameObject _statusLabelPrefab;

    private RestManager _restManager;
    private int _page;
    private Ability _ability;
    private List<ELACRIMACOST> _eLACRIMACOSTs;
    private List<StatusCondition> _statusconditions;
    private GameManager _gameManager;
    private LA.LacrimaMaster _lacrimaMaster;
    private SYS.SystemVariableMaster _systemVariableMaster;
    private SaveData _saveData;
    /// <summary>
    /// Starts as an empty list, so entries can be added without a null check.
    /// </summary>
    private List<GameObject> COSTOBJs = new List<GameObject>();
    public int Index { get; set; }
    private CharaData _charaData;

    private void Awake()
    {
        // Looks the object up by name across the scene; if no object is called "GameManager" or it
        // has no GameManager component, this line throws.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _lacrimaMaster = _gameManager.lacrimaMaster;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        // Awake runs before Start, so these cached references are ready for later callbacks.
        _saveData = _gameManager.GetSaveData();
    }
}
