/*
 * Draws one magic command button: its icon, localized name, MP cost, MP cost grid and a frame
 * picked by rarity and level. ChangeMagicIcon switches the icon base between its selectable and
 * unselectable sprites. DisableCmdFlg stops that switch, and it makes setMagicIcon end on the
 * third, disabled base sprite. setMagicIcon reads every value from _magic, so _magic must be set
 * before it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class BUIButtonMagicManager : MonoBehaviour
{
    [SerializeField]
    private COMDATA.COMMANDID cOMMANDID;
    [SerializeField]
    private GameObject _uiTextMagicName;
    [SerializeField]
    private GameObject _uiTextMagicCost;

    private MAGIC.MagicMaster _magicMaster;
    private CHAR.CharaData _charaData;
    private BUICommandManager _bUICommandManager;
    private MAGIC.Magic _magic;

    public GameObject FxSelectCommand;
    public GameObject FxSelectedCommand;


    [SerializeField]
    private List<Sprite> _SpriteFramesSilver;

    [SerializeField]
    private List<Sprite> _SpriteFramesGold;

    [SerializeField]
    private List<Sprite> _SpriteFramesPlatinum;

    [SerializeField]
    private List<Sprite> _SpriteFramesVermillion;

    [SerializeField]
    private List<Sprite> _SpriteFramesLegend;


    [SerializeField]
    private GameObject _imageFrame;

    [SerializeField]
    private GameObject _imageMagicIcon;

    [SerializeField]
    private List<Sprite> _SpriteIconBase;
    [SerializeField]
    private GameObject _ImageIconBase;

    [SerializeField]
    private GameObject _uiMpGridLayout;

    /// <summary>
    /// 硬直などでコマンドの行動が阻害 する状態かどうか
    /// </summary>
    public bool DisableCmdFlg;
    /// <summary>
    /// 選択できるか？
    /// </summary>
    public bool SelectableStatusFlg;
    /// <summary>
    /// 押した後に、Magicが残った場合のボタン無しを作る
    /// </summary>
    public bool ButtonPush;
    private GameManager _gameManager;
    private SYS.SystemVariableMaster _systemVariableMaster;


    /// <summary>
    /// The icon base sprite list must hold at least two entries: index 0 is used when selectable
    /// and index 1 when not.
    /// </summary>
    public void ChangeMagicIcon(bool iconflg)
    {
        // While the command is disabled, neither the sprite nor SelectableStatusFlg changes, so
        // the disabled look set by setMagicIcon stays.
        if (DisableCmdFlg)
        {
            return;
        }

        // セレクト変更
        if (iconflg)
        {
            _ImageIconBase.GetComponent<Image>().sprite = _SpriteIconBase[0];
        }
        else
        {
            _ImageIconBase.GetComponent<Image>().sprite = _SpriteIconBase[1];
        }
        SelectableStatusFlg = iconflg;
    }

    void setMagicIcon()
    {
        //レア度によるフレームとりのぞき
        _imageMagicIcon.GetComponent<Image>().sprite = _magic.SPRITE_ICONA;
        var _magicname = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _magic.ID.ToString());
        _uiTextMagicName.GetComponent<TMPro.TextMeshProUGUI>().text = _magicname;
        _uiTextMagicCost.GetComponent<TMPro.TextMeshProUGUI>().text = _magic.MPCOST.ToString();

        // コストも描画するように変更
        _uiMpGridLayout.GetComponent<BDUIMpManager>().UpdateMp(_magic.MPCOST);

        //レア度による設定配色
        switch (_magic.RARITY)
        {
            case MAGIC.ERARITY.COMMON:
                // The frame index is the magic's LEVEL cast to int. For example, a COMMON magic at
                // level 2 uses _SpriteFramesSilver[2], so each frame list needs an entry for every
                // level in use, or the indexer throws ArgumentOutOfRangeException.
                _imageFrame.GetComponent<Image>().sprite = _SpriteFramesSilver[((int)(_magic.LEVEL))];
                break;

            case MAGIC.ERARITY.RARE:
                _imageFrame.GetComponent<Image>().sprite = _SpriteFramesGold[((int)(_magic.LEVEL))];
                break;

            case MAGIC.ERARITY.SUPERRARE:
                _imageFrame.GetComponent<Image>().sprite = _SpriteFramesPlatinum[((int)(_magic.LEVEL))];
                break;

            case MAGIC.ERARITY.ULTRARARE:
                _imageFrame.GetComponent<Image>().sprite = _SpriteFramesVermillion[((int)(_magic.LEVEL))];
                break;

            // A rarity that matches none of these cases leaves the frame sprite as it was.
            case MAGIC.ERARITY.LEGEND:
                //ここは仮のFrameの色
                _imageFrame.GetComponent<Image>().sprite = _SpriteFramesLegend[((int)(_magic.LEVEL))];
                break;
        }

        // This runs after the frame is set, so a disabled button shows base sprite index 2
        // whatever its rarity; the list then needs three entries.
        if (DisableCmdFlg)
        {
            _ImageIconBase.GetComponent<Image>().sprite = _SpriteIconBase[2];
        }
    }

    /// <summary>
    /// Passes the flag straight to the BDUIMpManager on the MP grid.
    /// </summary>
    public void ShinyMp(bool enable)
    {
        _uiMpGridLayout.GetComponent<BDUIMpManager>().SetUiShiny(enable);
    }
}
