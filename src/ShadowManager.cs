/*
 * Sizes and moves a shadow sprite for the battle character in BChara. Init picks the size once.
 * Enemy shadows use the enemy's size class and ShadowWinth, player shadows take the character's
 * width, and object shadows (objflg) only get the given scale. Update then follows BChara each
 * frame, using the action-time cY when the character is acting and its RectTransform y otherwise.
 * The renderer starts disabled in Awake and is turned on by the first Update that does not hide a
 * dead enemy.
 */
using AM;
using DG.Tweening;
using ENEMY;
using UnityEngine;

public class ShadowManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _imgeBackGround;

    /// <summary>
    /// When objflg is false, BChara must be set before Init and carry BattleActionManager and
    /// RectTransform.
    /// </summary>
    public GameObject BChara;

    private bool _objFlg = false;
    private Vector3 _playerShadowScale = new Vector3(1,1,1);
    /// <summary>
    /// Lifts the player's shadow 20 units above the character's bottom edge.
    /// </summary>
    private Vector3 _playerShadowPosOffset = new Vector3(0,20,0);
    
    void Awake()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }
    
    /// <summary>
    /// sizeX and sizey matter only when objflg is true; they become the x and y scale.
    /// </summary>
    public void Init(bool r = false,bool objflg = false,float sizeX = 100 , float sizey = 25)
    {
        _objFlg = objflg;
        if (!_objFlg)
        {
            if (BChara.GetComponent<BattleActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                switch (BChara.GetComponent<BattleActionManager>().charaData.enemyData.eSIZE)
                {
                    case ESIZE.M:
                    case ESIZE.L:
                    case ESIZE.LL:
                    case ESIZE.XL:
                    case ESIZE.LAV:
                    case ESIZE.XLL:
                        // Width is character width times ShadowWinth and height is the current
                        // shadow height times 0.6, e.g. width 200, ShadowWinth 0.8 and height 50
                        // give 160 by 30.
                        GetComponent<RectTransform>().sizeDelta = new Vector3(
                            BChara.GetComponent<RectTransform>().sizeDelta.x *
                            BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowWinth,
                            GetComponent<RectTransform>().sizeDelta.y * 0.6f);
                        break;
                    // Object-sized enemies get a taller shadow: the height is multiplied by 1.6
                    // instead of 0.6.
                    case ESIZE.OBJ:
                        GetComponent<RectTransform>().sizeDelta = new Vector3(
                            BChara.GetComponent<RectTransform>().sizeDelta.x *
                            BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowWinth,
                            GetComponent<RectTransform>().sizeDelta.y * 1.6f);
                        break;
                    // SS keeps the prefab's size, though the scale below still applies.
                    case ESIZE.SS:
                        break;
                    // Remaining sizes add 20 to the width and halve the height, e.g. width 100 and
                    // ShadowWinth 1 give 120.
                    default:
                        GetComponent<RectTransform>().sizeDelta = new Vector3(
                            BChara.GetComponent<RectTransform>().sizeDelta.x *
                            BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowWinth + 20,
                            GetComponent<RectTransform>().sizeDelta.y * 0.5f);
                        break;
                        
                }
                // The x scale is ShadowWinth as well, on top of the width already multiplied by
                // it, and this runs for every enemy size class.
                GetComponent<RectTransform>().localScale = new Vector3(BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowWinth,1,0);
            }
            else
            {
                // Player shadows copy the character's width, keep their own height and reset scale
                // to (1,1,1).
                GetComponent<RectTransform>().sizeDelta = new Vector3(BChara.GetComponent<RectTransform>().sizeDelta.x,GetComponent<RectTransform>().sizeDelta.y);
                GetComponent<RectTransform>().localScale = _playerShadowScale;
            }
        }
        else
        {
            // Only the scale changes here; with the defaults it becomes 100 by 25, with zero z.
            GetComponent<RectTransform>().localScale = new Vector3(sizeX, sizey, 0);
        }
    }

    private void Update()
    {
        if (!_objFlg)
        {
            // Without a character the update stops early and the renderer stays in its current
            // state.
            if (BChara == null)
                return;

            if (BChara.GetComponent<BattleActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                if (BChara.GetComponent<BattleActionManager>().ActionFlg ||
                    BChara.GetComponent<BattleActionManager>().ActionFlg_DODGE)
                {
                    // While acting or dodging, y is cY minus half the character's height plus 20,
                    // e.g. cY 0 and height 200 give -80.
                    GetComponent<Transform>().localPosition =
                        new Vector3(BChara.GetComponent<RectTransform>().localPosition.x + _playerShadowPosOffset.x,
                            (BChara.GetComponent<BattleActionManager>().cY - BChara.GetComponent<RectTransform>().sizeDelta.y / 2 + _playerShadowPosOffset.y), _playerShadowPosOffset.z);
                }
                else
                {
                    GetComponent<Transform>().localPosition =
                        new Vector3(BChara.GetComponent<RectTransform>().localPosition.x + _playerShadowPosOffset.x,
                            (BChara.GetComponent<RectTransform>().localPosition.y - BChara.GetComponent<RectTransform>().sizeDelta.y / 2 + _playerShadowPosOffset.y), _playerShadowPosOffset.z);
                }
            }
            else
            {
                if (BChara.GetComponent<BattleActionManager>().ActionFlg)
                {
                    // An enemy's y is its base y minus height divided by ShadowWinth plus
                    // ShadowAdjust.y, e.g. base 0, height 200, ShadowWinth 2 and adjust 10 give
                    // -90. Enemies use only ActionFlg, not the dodge flag.
                    GetComponent<Transform>().localPosition =
                        new Vector3(
                            BChara.GetComponent<RectTransform>().localPosition.x +
                            BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowAdjust.x,
                            (BChara.GetComponent<BattleActionManager>().cY -
                             BChara.GetComponent<RectTransform>().sizeDelta.y /
                             BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowWinth +
                             BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowAdjust.y), 0);
                }
                else
                {
                    GetComponent<Transform>().localPosition =
                        new Vector3(
                            BChara.GetComponent<RectTransform>().localPosition.x +
                            BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowAdjust.x,
                            (BChara.GetComponent<RectTransform>().localPosition.y -
                             BChara.GetComponent<RectTransform>().sizeDelta.y /
                             BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowWinth +
                             BChara.GetComponent<BattleActionManager>().charaData.enemyData.ShadowAdjust.y), 0);
                }

                // A dead enemy's shadow is hidden here, and the update ends so it stays hidden.
                if (BChara.GetComponent<BattleActionManager>().charaData.DeathFlg &&
                    BChara.GetComponent<BattleActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
                {
                    GetComponent<SpriteRenderer>().enabled = false;
                    return;
                }
            }

            // A dead player's shadow keeps x and y with z reset to 0 and stays visible, unlike a
            // dead enemy's.
            if (BChara.GetComponent<BattleActionManager>().charaData.DeathFlg && BChara.GetComponent<BattleActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                GetComponent<Transform>().localPosition = new Vector3(GetComponent<Transform>().localPosition.x, GetComponent<Transform>().localPosition.y);
            }
        }
        // Runs every frame for all shadows except dead enemies, including object ones, re-enabling the renderer.
        if (GetComponent<SpriteRenderer>().enabled != true)
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }
    }
}
