/*
 * Keeps a sprite shadow under a cut-scene character, or sizes it for a plain object. Init needs
 * BChara set when objflg is false, and sizes the shadow from the character's rect and enemy data.
 * Update then moves the shadow every frame to the character's feet, reading cY instead of the rect
 * position while the character is acting. Awake hides the sprite and the end of Update shows it
 * again, so the shadow first appears already in place; a dead enemy's shadow stays hidden.
 */
using UnityEngine;
using COMDATA;
using ENEMY;
using CAM;

public class CutSceneShadowManager : MonoBehaviour
{
    private UnityEngine.Vector3 _playerShadowScale = new UnityEngine.Vector3(1, 1, 1);
    
    /// <summary>
    /// Player shadows sit 20 units above the computed foot line; x is unchanged.
    /// </summary>
    private UnityEngine.Vector3 _playerShadowPosOffset = new UnityEngine.Vector3(0, 20, 0);
    
    [SerializeField] GameObject _imgeBackGround;

    public GameObject BChara;

    /// <summary>
    /// When true, the shadow belongs to an object: Init scales it from its sizeX and sizey
    /// arguments, and Update does not follow BChara.
    /// </summary>
    private bool _objFlg = false;

    public Vector3 ShadowPosOffset
    {
        get; set;
    } = new Vector3(0, 0, 0);
    
    private void Awake()
    {
        gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    //影設定
    public void Init(bool r = false,bool objflg = false,float sizeX = 100,float sizey = 25)
    {
        // sizeX and sizey are read only when objflg is true, and are used as the x and y scale
        // (defaults 100 and 25).
        _objFlg = objflg;

        if(_objFlg == false){
            //キャラクターの時はシャドウPos変更
            if (BChara.GetComponent<CutSceneActionManager>().charaData.eCHARATYPE == ECHARATYPE.ENEMY)
            {
                // Enemy width is the character width times ShadowWinth. Height is the shadow's own
                // current height scaled by 0.6 for M to XLL or by 1.6 for OBJ. Other sizes scale
                // height by 0.5 and add 20 to the width, and SS keeps its size. Example: width
                // 200, ShadowWinth 1.2 and shadow height 50 give (240, 30) for M and (260, 25) for
                // the default case. Because height scales the existing value, calling Init twice
                // shrinks it again.
                switch(BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.eSIZE)
                {
                    case ENEMY.ESIZE.M:
                    case ENEMY.ESIZE.L:
                    case ENEMY.ESIZE.LL:
                    case ENEMY.ESIZE.XL:
                    case ENEMY.ESIZE.LAV:
                    case ENEMY.ESIZE.XLL:
                        GetComponent<RectTransform>().sizeDelta = new Vector3(BChara.GetComponent<RectTransform>().sizeDelta.x * BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowWinth, GetComponent<RectTransform>().sizeDelta.y * 0.6f);
                    break;

                    case ENEMY.ESIZE.OBJ:
                    GetComponent<RectTransform>().sizeDelta = new Vector3(BChara.GetComponent<RectTransform>().sizeDelta.x * BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowWinth,GetComponent<RectTransform>().sizeDelta.y * 1.6f);
                    break;

                    case ENEMY.ESIZE.SS:
                        //現在は未定義
                    break;

                    default:
                        GetComponent<RectTransform>().sizeDelta = new Vector3(BChara.GetComponent<RectTransform>().sizeDelta.x * BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowWinth + 20, GetComponent<RectTransform>().sizeDelta.y * 0.5f);
                    break;
                }
                
                // Runs for every enemy size, including SS, and multiplies the x scale by
                // ShadowWinth again on top of the widened sizeDelta; the z scale is 0.
                GetComponent<RectTransform>().localScale = new Vector3(BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowWinth, 1, 0);
            }
            else
            {
                //サイズ
                GetComponent<RectTransform>().sizeDelta = new Vector3(BChara.GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().sizeDelta.y);
                // Players get the character's width, keep their own height and use unit scale.
                GetComponent<RectTransform>().localScale = _playerShadowScale;   
            }
        }
        else
        {
            GetComponent<RectTransform>().localScale = new UnityEngine.Vector3(sizeX, sizey , 0);
        }

    }
    
    #region 影追従
    // Update is called once per frame
    void Update()
    {
        if(_objFlg == false){
            //影の位置
            if(BChara == null){return;}
                
            // Player foot line: the character's y minus half its height, plus 20 and
            // ShadowPosOffset. Example: y 100 and height 160 give 100 - 80 + 20 = 40. While
            // ActionFlg or ActionFlg_DODGE is set, cY replaces the rect's y.
            if (BChara.GetComponent<CutSceneActionManager>().charaData.eCHARATYPE == ECHARATYPE.PLAYER)
            {
                //攻撃時
                if(BChara.GetComponent<CutSceneActionManager>().ActionFlg || BChara.GetComponent<CutSceneActionManager>().ActionFlg_DODGE)
                {
                    GetComponent<Transform>().localPosition =
                    new Vector3((BChara.GetComponent<RectTransform>().localPosition.x) + _playerShadowPosOffset.x + ShadowPosOffset.x,
                                (BChara.GetComponent<CutSceneActionManager>().cY - (BChara.GetComponent<RectTransform>().sizeDelta.y / 2f)) + _playerShadowPosOffset.y + ShadowPosOffset.y);
                }
                else
                {
                    GetComponent<Transform>().localPosition =
                    new Vector3((BChara.GetComponent<RectTransform>().localPosition.x) + _playerShadowPosOffset.x + ShadowPosOffset.x,
                                (BChara.GetComponent<RectTransform>().localPosition.y - (BChara.GetComponent<RectTransform>().sizeDelta.y / 2f)) + _playerShadowPosOffset.y + ShadowPosOffset.y);
                }

            }
            else
            {
                // Enemies use ShadowAdjust instead of the player offset and divide the height by
                // ShadowWinth instead of 2. Only ActionFlg, not the dodge flag, switches to cY.
                // Example: y 100, height 160 and ShadowWinth 2 give 100 - 80 + ShadowAdjust.y.
                if(BChara.GetComponent<CutSceneActionManager>().ActionFlg)
                {
                    GetComponent<Transform>().localPosition =
                    new Vector3((BChara.GetComponent<RectTransform>().localPosition.x) + BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowAdjust.x + ShadowPosOffset.x,
                        (BChara.GetComponent<CutSceneActionManager>().cY - (BChara.GetComponent<RectTransform>().sizeDelta.y / BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowWinth)) + BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowAdjust.y + ShadowPosOffset.y);
                }
                else
                {
                    GetComponent<Transform>().localPosition =
                    new Vector3((BChara.GetComponent<RectTransform>().localPosition.x) + BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowAdjust.x + ShadowPosOffset.x,
                        (BChara.GetComponent<RectTransform>().localPosition.y - (BChara.GetComponent<RectTransform>().sizeDelta.y / BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowWinth)) + BChara.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowAdjust.y + ShadowPosOffset.y);
                }

                //死亡時影非表示
                if(BChara.GetComponent<CutSceneActionManager>().charaData.DeathFlg)
                {
                    // A dead enemy's shadow is hidden here, and Update returns so the check below
                    // does not show it again.
                    if(BChara.GetComponent<CutSceneActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY){   
                        GetComponent<SpriteRenderer>().enabled = false;
                        return;
                    }
                }

                //死亡時影表示
                if(BChara.GetComponent<CutSceneActionManager>().charaData.DeathFlg)
                {
                    if(BChara.GetComponent<CutSceneActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER){   

                        GetComponent<Transform>().localPosition =
                        new Vector3((GetComponent<Transform>().localPosition.x),
                            (GetComponent<Transform>().localPosition.y));

                    }
                }
            }
            
        }
        
        //影表示
        if (!GetComponent<SpriteRenderer>().enabled)
        {
            // Every pass that reaches here re-enables the sprite, so a hide set elsewhere lasts at
            // most until the next frame, except for a dead enemy.
            GetComponent<SpriteRenderer>().enabled = true;
        }

    }

    #endregion
}
