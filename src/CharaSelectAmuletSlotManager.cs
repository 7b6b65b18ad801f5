/*
 * Displays one amulet slot on character select. Initialized records the slot index and hides the
 * icon. SetAmulet either shows the empty-slot plus marker or fills in the icon, description and
 * ID. The magi flag chooses between magi sprites at 0.9 scale with the magi tint and the plain
 * sprite at full scale with the normal colour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using COMDATA;
using AMULET;

public class CharaSelectAmuletSlotManager : MonoBehaviour
{

    [SerializeField] GameObject _imagePlus;

    [SerializeField] GameObject _imageRemove;

    [SerializeField] GameObject _imageFlame;

    [SerializeField] GameObject _imageIcon;

    [SerializeField] GameObject _imageIconSub;

    [SerializeField] GameObject _imageMagi;

    [SerializeField] GameObject _imageMagiBack;

    [SerializeField] GameObject _textDesc;

    [SerializeField] GameObject _uiLine;



    public EAMULETID ID { get; set; }

    public int Slot { get; set; }

    /// <summary>
    /// Only the slot index and the icon are touched here; ID and the description text keep their
    /// earlier values.
    /// </summary>
    public void Initialized(int slot)
    {
        Slot = slot;

        _imageIcon.SetActive(false);

    }

    public void SetAmulet(Sprite sprite, EAMULETID eAMULETID, string desc, bool magi = false, Sprite sprite_magi = null, Sprite sprite_magi_sub = null)
    {
        // A null sprite clears the slot's images only; ID and the description text are left as
        // they were.
        if (sprite == null)
        {
            _imageIcon.SetActive(false);
            _imageIconSub.SetActive(false);
            _imageMagi.SetActive(false);
            _imageMagiBack.SetActive(false);
            _imagePlus.SetActive(true);
            return;
        }

        ID = eAMULETID;

        _imageIcon.SetActive(true);
        _imagePlus.SetActive(false);

        _imageIcon.GetComponent<Image>().sprite = sprite;

        _textDesc.GetComponent<TextMeshProUGUI>().text = desc;



        // In the magi branch, sprite_magi replaces the sprite assigned just above, so the plain
        // sprite is only a placeholder here.
        if (magi)
        {
            _imageIcon.GetComponent<Image>().sprite = sprite_magi;
            _imageIcon.SetActive(true);
            _imageIcon.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);

            // With no sub sprite, the sub image keeps its previous sprite and active state, but it
            // still gets the magi tint below.
            if (sprite_magi_sub != null)
            {
                _imageIconSub.GetComponent<Image>().sprite = sprite_magi_sub;
                _imageIconSub.SetActive(true);
                _imageIconSub.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);

            }

            _imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
            _imageIconSub.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;


            _imageMagi.SetActive(true);
            _imageMagiBack.SetActive(true);
        }
        else
        {
          

            // The scale and colour are reset so that a slot reused after a magi amulet doesn't
            // keep the 0.9 scale or the magi tint.
            _imageIcon.GetComponent<RectTransform>().localScale = new Vector3(1, 1);
            _imageIconSub.SetActive(false);
            _imageMagi.SetActive(false);
            _imageMagiBack.SetActive(false);

            _imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
            _imageIconSub.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;

        }
       
    }


}
