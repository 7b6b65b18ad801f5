/*
 * Defines plain data holders used for rewards and a MonoBehaviour that fills one reward panel.
 * RewardManager_In carries the input for a reward run (reward list, type, resume and cutscene
 * flags, tutorial cut ID and an end event). RewardSave keeps per-reward state such as its panel
 * object, icons, what is granted and a taken flag, and RewardSaveResume pairs one input with its
 * list of saves. RewardPanelManager writes an icon, texts and colours onto its serialized child
 * objects, marks itself earned, and adds character faces. Awake hides the check mark and face
 * canvas, so they stay hidden until Earned or SetFace shows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AUDIO;
using BU;
using CHAR;
using COMDATA;
using CUT;
using DG.Tweening;
using CALBETEC.UI;
using MAGIC;
using QUEST;
using SYS;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class RewardSave
{
    public int index;
    public GameObject obj;
    public GameObject magicicon;
    public GameObject skillicon;
    public EREWARDTYPE rEWARDTYPE;
    public bool GetFlg;
    public List<EMAGICID> MAGICIDs;
    public LacrimaData lacrimaData;
    public int NUM;
    public ItemData itemData;
    public AMULET.EAMULETID eAMULETID;

    public COMDATA.EVALUTYPE_STATUS STATUS;
    public ABILITY.EABILITID eABILITID;
    public Vector3 GridPOS;
    public GameObject FX;
    public ExMagic exMagic;
    public ECHARAID eCHARAID;
    public bool ReplaceFlg;
}

public class RewardManager_In
{
    public List<RewardData> rewardDatas;
    public eRewardType eRewardType;
    public bool ResumeFlg;
    public bool CutSceneFlg;
    public ECUTID TUTORIAL_CUTID;
    /// <summary>
    /// Created along with the instance, so callers can add listeners right after construction
    /// without a null check.
    /// </summary>
    public UnityEvent EndEvent = new UnityEvent();
    public bool ReplaceFlg = false;
    public bool MugenIncrease;
}

public class RewardSaveResume
{
    public RewardManager_In rewardManager_In;
    public List<RewardSave> rewardSaves;
}

public class RewardPanelManager : MonoBehaviour
{
    [SerializeField] private GameObject _imageItemIcon;
    [SerializeField] private GameObject _textTitle;
    [SerializeField] private GameObject _textMagicElement;
    [SerializeField] private GameObject _textName;
    [SerializeField] private GameObject _textDescription;
    [SerializeField] private GameObject _imageBackGround;
    [SerializeField] private GameObject _imageLine;
    [SerializeField] private GameObject _imageCheck;
    [SerializeField] private GameObject _effect;
    [SerializeField] private GameObject _faceCanvas;
    [SerializeField] private GameObject _facePrefab;

    private void Awake()
    {
        _faceCanvas.SetActive(false);
        _imageCheck.SetActive(false);
    }

    /// <summary>
    /// Hides the icon image and fills all four texts, including the element line that the SetPanel
    /// overloads leave untouched.
    /// </summary>
    public void NotSetPanel(Sprite sprite, string name, string description, string title = "", string element = "")
    {
        _imageItemIcon.SetActive(false);
        _textMagicElement.GetComponent<TextMeshProUGUI>().text = element;
        _textTitle.GetComponent<TextMeshProUGUI>().text = title;
        _textName.GetComponent<TextMeshProUGUI>().text = name;
        _textDescription.GetComponent<TextMeshProUGUI>().text = description;
        // Only Thai changes layout: the element text moves to local (0,-10) and description line
        // spacing becomes 40; other languages keep the prefab's values.
        if (GameManager.Ins.LANG == ELANG.THAI)
        {
            _textMagicElement.GetComponent<RectTransform>().localPosition = new Vector3(0, -10);
            _textDescription.GetComponent<TextMeshProUGUI>().lineSpacing = 40;
        }
    }
    
    /// <summary>
    /// Shows the given sprite in the built-in icon image; the element text is left as it was.
    /// </summary>
    public void SetPanel(Sprite sprite, string name, string description, string title = "")
    {
        _imageItemIcon.GetComponent<Image>().sprite = sprite;
        _textTitle.GetComponent<TextMeshProUGUI>().text = title;
        _textName.GetComponent<TextMeshProUGUI>().text = name;
        _textDescription.GetComponent<TextMeshProUGUI>().text = description;
        if (GameManager.Ins.LANG == ELANG.THAI)
        {
            _textDescription.GetComponent<TextMeshProUGUI>().lineSpacing = 40;
        }
    }
    
    /// <summary>
    /// Replaces the built-in icon with a caller-made object: the icon image is hidden and the
    /// object is reparented to this panel and placed at local (0, adjustY), so adjustY 15 puts it
    /// 15 units above the panel centre.
    /// </summary>
    public void SetPanel(GameObject obj, string name, string description, string title = "", float adjustY = 0)
    {
        _imageItemIcon.SetActive(false);
        obj.transform.SetParent(this.gameObject.transform);
        obj.transform.localPosition = new Vector3(0, adjustY);
        _textTitle.GetComponent<TextMeshProUGUI>().text = title;
        _textName.GetComponent<TextMeshProUGUI>().text = name;
        _textDescription.GetComponent<TextMeshProUGUI>().text = description;
        if (GameManager.Ins.LANG == ELANG.THAI)
        {
            _textDescription.GetComponent<TextMeshProUGUI>().lineSpacing = 40;
        }
    }

    public void NotSelect()
    {
        _imageBackGround.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
    }
    
    public void SetSelectColor()
    {
        _imageLine.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorItemSelect_LINE;
        _imageBackGround.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorItemSelect_BG;
    }

    /// <summary>
    /// Removes the EventTrigger so the panel stops taking pointer input, greys the background with
    /// the disable colour and shows the check; the effect is optional.
    /// </summary>
    public void Earned()
    {
        if (this.GetComponent<EventTrigger>() != null)
        {
            Destroy(this.GetComponent<EventTrigger>());
        }
        _imageBackGround.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        _imageCheck.SetActive(true);

        if (_effect == null)
            return;
        GameObject cloneEffect = Instantiate(_effect);
        // Passing false keeps the clone's local values relative to the panel, and it is then
        // centred at local (0,0). The effect prefab needs a ParticleSystem on its root.
        cloneEffect.transform.SetParent(this.gameObject.transform,false);
        cloneEffect.transform.localPosition = new Vector3(0,0);
        cloneEffect.GetComponent<ParticleSystem>().Play();

    }

    /// <summary>
    /// Adds face icons only when the save holds at least two characters. A specific ID gives one
    /// face, while CH_None gives one face per saved character in save order. Each ID must exist in
    /// charaMaster, as the found entry is used directly.
    /// </summary>
    public void SetFace(ECHARAID eCHARAID)
    {
        SaveData saveData = GameManager.Ins.GetSaveData();
        // With a single saved character, 1 < 1 is false, so neither the face canvas nor any face
        // is shown.
        if (1 < saveData.charaDatas.Count)
        {
            _faceCanvas.SetActive(true);

            if (eCHARAID != ECHARAID.CH_None)
            {
                GameObject obj = Instantiate(_facePrefab, _faceCanvas.transform);
                var chara = GameManager.Ins.charaMaster.Charas.Find(ch => ch.ID == eCHARAID);
                obj.GetComponent<Image>().sprite = chara.IMGPIECE;
            }
            else
            {
                foreach(var d in saveData.charaDatas)
                {
                    GameObject obj = Instantiate(_facePrefab, _faceCanvas.transform);
                    var chara = GameManager.Ins.charaMaster.Charas.Find(ch => ch.ID == d.PlayerData.eCHARAID);
                    obj.GetComponent<Image>().sprite = chara.IMGPIECE;
                }
            }
        }
    }
}
