/*
 * Shows one magic as an icon made of a base image, the magic's own sprite and a frame chosen by
 * rarity and level. Init must run first: it stores the magic and caches MagicIconData from the
 * serialized object. It then clones that data's two selection-effect templates as hidden children
 * of this icon, sets the base sprite and fills the icon and frame. SelectFX then shows or hides
 * both effect clones together and keeps SelectableStatusFlg in step with them, while
 * ChangeMagicIcon swaps the base between its two sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using COMDATA;

using MAGIC;


public class MagicIconManager : MonoBehaviour
{
    [SerializeField] private GameObject _magicIconDataObject;
    [SerializeField] private GameObject _imageBase;
    [SerializeField] private GameObject _imageMagicIcon;
    [SerializeField] private GameObject _imageFrame;


    /// <summary>
    /// Null until Init runs; ChangeMagicIcon and setMagicIcon both read sprite arrays from it.
    /// </summary>
    MagicIconData _magicIconData;

    Magic _magic;

    GameObject FxSelectCommand;
    GameObject FxSelectedCommand;

    /// <summary>
    /// True while both selection effects are visible; only SelectFX changes it after Init.
    /// </summary>
    public bool SelectableStatusFlg{ get; set; }

    public void Init(Magic magic)
    {
        _magic = magic;

        _magicIconData = _magicIconDataObject.GetComponent<MagicIconData>();
        // Deactivating the template before cloning makes the clone start inactive; the template
        // itself stays inactive afterward.
        _magicIconData.FxSelectCommand.SetActive(false);
        FxSelectCommand = Instantiate(_magicIconData.FxSelectCommand);
        // Passing false keeps the clone's local transform relative to the new parent, and the next
        // line zeroes it so the effect sits centered on the icon.
        FxSelectCommand.transform.SetParent(this.gameObject.transform, false);
        FxSelectCommand.transform.localPosition = new Vector3(0, 0);
        _magicIconData.FxSelectedCommand.SetActive(false);
        FxSelectedCommand = Instantiate(_magicIconData.FxSelectedCommand);
        FxSelectedCommand.transform.SetParent(this.gameObject.transform, false);
        FxSelectedCommand.transform.localPosition = new Vector3(0, 0);
        // True selects SpriteIconBase[0]; false would select [1].
        ChangeMagicIcon(true);
        setMagicIcon(_magic);
    }

    /// <summary>
    /// Toggles both effects as a pair, so they never show separately through this method; the first
    /// call after Init shows them.
    /// </summary>
    public void SelectFX()
    {
        if (SelectableStatusFlg) {
            SelectableStatusFlg = false;
            FxSelectedCommand.SetActive(false);
            FxSelectCommand.SetActive(false);
            return;
        }
        SelectableStatusFlg = true;
        FxSelectedCommand.SetActive(true);
        FxSelectCommand.SetActive(true);
    }

    public void ChangeMagicIcon(bool iconflg)
    {
        if (iconflg)
        {
            _imageBase.GetComponent<Image>().sprite = _magicIconData.SpriteIconBase[0];
        }
        else
        {
            _imageBase.GetComponent<Image>().sprite = _magicIconData.SpriteIconBase[1];
        }
    }



    /// <summary>
    /// Reads the stored _magic field, which Init sets to the same object it passes in. LEVEL cast
    /// to int indexes the rarity's frame array, e.g. level value 2 picks the third sprite. A rarity
    /// outside these five cases leaves the frame sprite unchanged.
    /// </summary>
    private void setMagicIcon(Magic magic)
    {
        _imageMagicIcon.GetComponent<Image>().sprite = _magic.SPRITE_ICONA;
        switch(_magic.RARITY)
        {
            case ERARITY.COMMON:
                _imageFrame.GetComponent<Image>().sprite = _magicIconData.SpriteFramesSilver[(int)_magic.LEVEL];
                break;
            case ERARITY.RARE:
                _imageFrame.GetComponent<Image>().sprite = _magicIconData.SpriteFramesGold[(int)_magic.LEVEL];
                break;
            case ERARITY.SUPERRARE:
                _imageFrame.GetComponent<Image>().sprite = _magicIconData.SpriteFramesPlatinum[(int)_magic.LEVEL];
                break;
            case ERARITY.ULTRARARE:
                _imageFrame.GetComponent<Image>().sprite = _magicIconData.SpriteFramesVermillion[(int)_magic.LEVEL];
                break;
            case ERARITY.LEGEND:
                _imageFrame.GetComponent<Image>().sprite = _magicIconData.SpriteFramesLegend[(int)_magic.LEVEL];
                break;
        }
    }
}
