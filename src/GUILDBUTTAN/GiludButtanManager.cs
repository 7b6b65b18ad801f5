/*
 * Shows one button's icon and name: Initialized stores the data and writes its sprite and name
 * into the child Image and TextMeshProUGUI. Awake caches the GameManager found by name, with its
 * system variable master and save data.
 */
using GUILDBUTTAN;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GUILDBUTTAN
{
    public class GiludButtanManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private SYS.SystemVariableMaster _systemMaster;
        private SaveData _saveData;
        private GameObject _activeFx;
        private GameObject _preActiveFx;
        [SerializeField] private GameObject _textName;
        [SerializeField] private GameObject _imageIcon;
        
        public GiludButtanManager_In IconViewData { get; set; }

        private void Awake()
        {
            // Find returns null when no object has this name, and the GetComponent call then
            // throws.
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            _systemMaster = _gameManager.systemVariableMaster;
            _saveData = _gameManager.GetSaveData();
        }

        public void Initialized(GiludButtanManager_In iconViewData)
        {
            IconViewData = iconViewData;
            // _imageIcon must carry an Image and _textName a TextMeshProUGUI.
            _imageIcon.GetComponent<Image>().sprite = iconViewData.IconSprite;
            _textName.GetComponent<TextMeshProUGUI>().text = iconViewData.Name;
        }
    }

    /// <summary>
    /// Plain data passed to Initialized; Status is not read here.
    /// </summary>
    public class GiludButtanManager_In
    {
        public Sprite IconSprite;
        public string Name;
        public EICONSTATUS Status;
    }
}
