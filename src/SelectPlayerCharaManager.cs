/*
 * On Awake, spawns one character image under the selected-character canvas at local origin with
 * unit scale and shows the body sprite of the character master's CH_None entry.
 */
using System.Linq;
using CHAR;
using UnityEngine;
using UnityEngine.UI;


public class SelectPlayerCharaManager : MonoBehaviour
{
    [SerializeField] private CharaMaster _charaMaster;
    [SerializeField] private GameObject _imageCharaPrefab;
    [SerializeField] private GameObject _canvasSelectedChara;
    
    private GameObject _selectChara;

    void Awake()
    {
        _selectChara = Instantiate(_imageCharaPrefab);
        _selectChara.transform.SetParent(_canvasSelectedChara.transform);
        _selectChara.transform.localPosition = new Vector3(0, 0, 0);
        _selectChara.transform.localScale = new Vector3(1,1,1);
        // First throws if the master has no CH_None entry.
        _selectChara.GetComponent<Image>().sprite = _charaMaster.Charas.First(obj => obj.ID == ECHARAID.CH_None).IMGBODY;
    }
}
