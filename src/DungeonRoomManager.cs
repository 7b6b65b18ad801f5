/*
 * Drives one room tile on the dungeon map. Init reads master data from the GameManager and
 * DungeonManager singletons, picks the room's event and a random room level, hides the tile,
 * starts the build-up coroutine and prepares shop stock for shop rooms. The coroutine chooses wall
 * sprites from the room's connections and drops the tile, walls and random props into place with
 * DOTween tweens. It then plays effects and completes the caller's UniTaskCompletionSource. Later
 * the dungeon flow calls the open, pre-close, close and panel-animation methods, which keep the
 * room state in rOOM_CONDITION and add or clear terrain visuals. The shop region merges the
 * quest's shop tables reachable at the room's step distance and fills shop positions 0 to 5 from
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using EV;
using QUEST;
using SHOP;
using AMULET;
using COMDATA;
using DUN;
using DUNGEON;
using TE;
using Cysharp.Threading.Tasks;
using CUTFX;
using CUTOBJ;
using Controller;
using CALBETEC.UI;

/// <summary>
/// Expects every serialized reference on the room prefab to be assigned, because most methods call
/// GetComponent on them and use the result directly.
/// </summary>
public class DungeonRoomManager : MonoBehaviour
{
    /// <summary>
    /// Set from the init data and used to look up the Dungeon whose IMGROOM sprite sets supply
    /// tiles, walls and props.
    /// </summary>
    private EDUNGEONID eDUNGEONID;

    [SerializeField]
    private GameObject _paticleSystem;



    /// <summary>
    /// Root of the room graphics. Its children are the walls and props animated in
    /// DungeonRoomCreateAnimation, and its own CanvasGroup and SpriteRenderer are faded and
    /// recoloured by the state methods.
    /// </summary>
    [SerializeField]
    private GameObject _roomTile;


    /// <summary>
    /// Wall slots filled by ActiveRoom, which activates one to four of them depending on the room's
    /// connections. Init also collects them into _wallObjects for the colour tweens in CloseRoom.
    /// </summary>
    [SerializeField]
    private GameObject _roomWall1;

    [SerializeField]
    private GameObject _roomWall2;

    [SerializeField]
    private GameObject _roomWall3;

    [SerializeField]
    private GameObject _roomWall4;

    /// <summary>
    /// Prop slots around the tile edge. Init gathers them into _roomObjects so that pre-close,
    /// close and restore can recolour all of them together.
    /// </summary>
    [SerializeField]
    private GameObject _room_Obj_T;

    [SerializeField]
    private GameObject _room_Obj_TR;

    [SerializeField]
    private GameObject _room_Obj_TL;

    [SerializeField]
    private GameObject _room_Obj_B;

    [SerializeField]
    private GameObject _room_Obj_BR;

    [SerializeField]
    private GameObject _room_Obj_BL;

    [SerializeField]
    private GameObject _room_Obj_LT;

    [SerializeField]
    private GameObject _room_Obj_LB;

    [SerializeField]
    private GameObject _room_Obj_RT;

    [SerializeField]
    private GameObject _room_Obj_RB;

    /// <summary>
    /// Event icon above the tile. It needs SpriteRenderer, CanvasGroup, Animator and
    /// DungeonPanelManager components, and all of them are fetched without null checks.
    /// </summary>
    [SerializeField]
    private GameObject _sprite_Panel_Icon;

    /// <summary>
    /// Coloured base behind the icon. Its colour comes from the room event's COLOR_PANEL_BASE, and
    /// its alpha follows the icon in every show and hide method.
    /// </summary>
    [SerializeField]
    private GameObject _sprite_Pabel_Base;

    /// <summary>
    /// 部屋タイルの座標開始位置
    /// </summary>
    [SerializeField]
    private float _room_tile_start_posy;

    /// <summary>
    /// 部屋タイルの移動スピード
    /// </summary>
    [SerializeField]
    private float _room_tile_movespeed;

    /// <summary>
    /// 部屋タイルの移動マックス値
    /// </summary>
    [SerializeField]
    private float _room_tile_Fade;

    /// <summary>
    /// 部屋タイル移動イージング
    /// </summary>
    [SerializeField]
    private Ease ease_room_move_tile;

    /// <summary>
    /// 部屋オブジェクトの座標開始位置
    /// </summary>
    [SerializeField]
    private float _room_obj_start_posy_max;

    /// <summary>
    /// 部屋オブジェクトの座標開始位置
    /// </summary>
    [SerializeField]
    private float _room_obj_start_posy_min;

    /// <summary>
    /// 部屋オブジェクトの移動スピードmax
    /// </summary>
    [SerializeField]
    private float _room_obj_movespeed_max;

    /// <summary>
    /// 部屋オブジェクトの移動スピードml
    /// </summary>
    [SerializeField]
    private float _room_obj_movespeed_min;

    /// <summary>
    /// 部屋オブジェクトの移動マックス値
    /// </summary>
    [SerializeField]
    private float _room_obj_Fade;

    /// <summary>
    /// 部屋オブジェクト移動イージング
    /// </summary>
    [SerializeField]
    private Ease ease_room_obj;

    /// <summary>
    /// 部屋タイルの座標開始位置
    /// </summary>
    [SerializeField]
    private float _room_wall_start_posy_max;

    /// <summary>
    /// Lower bound of the random y offset that walls start from during creation; it is paired with
    /// the max value above in Random.Range.
    /// </summary>
    [SerializeField]
    private float _room_wall_start_posy_min;

    /// <summary>
    /// 部屋タイルの移動スピード
    /// </summary>
    [SerializeField]
    private float _room_wall_movespeed_max;

    /// <summary>
    /// Lower bound of the random duration of a wall's drop tween.
    /// </summary>
    [SerializeField]
    private float _room_wall_movespeed_min;

    /// <summary>
    /// 部屋タイルの移動マックス値、Fade値
    /// </summary>
    [SerializeField]
    private float _room_wall_Fade;

    /// <summary>
    /// 部屋壁移動イージング
    /// </summary>
    [SerializeField]
    private Ease ease_room_wall;


    /// <summary>
    /// Filled in Init with the four wall slots, and recoloured to the disabled colour by CloseRoom.
    /// </summary>
    List<GameObject> _wallObjects = new List<GameObject>();

    /// <summary>
    /// Filled in Init with the ten prop slots. Every use loops over all of them, so the order has
    /// no effect.
    /// </summary>
    List<GameObject> _roomObjects = new List<GameObject>();

    /// <summary>
    /// Room state returned by GetRoomCondition: NONE after Init or a stop call, OPEN while
    /// selectable, PRECLOSE while greyed out, and CLOSE once closed.
    /// </summary>
    EROOM_CONDITION rOOM_CONDITION;

    GameManager _gameManager;

    DungeonMaster _dungeonMaster;

    DungeonManager _dungeonManager;

    QuestDetails _questDetails;

    RoomEventMaster _roomEventMaster;

    ShopTableMaster _shopTableMaster;

    /// <summary>
    /// Objects spawned by SetTerrainEffect. ClearTerrainEffect destroys them and empties the list,
    /// so clearing before setting keeps duplicates from stacking.
    /// </summary>
    List<TerrainEffectData> _terrainEffects = new List<TerrainEffectData>();

    //>==========================================
    //テスト
    [SerializeField]
    private EROOMCONNECT testconnectA;

    [SerializeField]
    private EROOMCONNECT testconnectB;

    [SerializeField]
    private EROOMCONNECT testconnectC;

    [SerializeField]
    private EROOMCONNECT testconnectD;

    /// <summary>
    /// Chance that ActiveObject shows a prop slot. Random.Range(0f, 1f) is compared against it, so
    /// 0.25 shows about one prop in four and 0 shows none.
    /// </summary>
    [SerializeField]
    private float _objProb;


    [SerializeField]
    private GameObject _room_Obj_panel;

    /// <summary>
    /// Ease curve for MoveRoom's position tween.
    /// </summary>
    [SerializeField]
    private Ease ease_Move_Room;

    /// <summary>
    /// Returned by GetButton for the caller's selection handling.
    /// </summary>
    [SerializeField]
    private Button _roomButton;

    /// <summary>
    /// Returned by GetButtonIndicatorController.
    /// </summary>
    [SerializeField]
    private ButtonIndicatorController _buttonIndicator;
    /// <summary>
    /// Master entry that matches the room type. Init and UpdateRoomEvent set it, and other methods
    /// read its ID, ROOMLIFEMAX, ENDROOM and base colour.
    /// </summary>
    RoomEvent _roomEvent;

    private int _tmpPanelIconSortingOrder;

    private const int _AnimetionIconSortingOrder = 33;

    /// <summary>
    /// Awake runs before Init, so the navigation icon and the not-selectable effect stay hidden
    /// until SetNaviIcon or PreCloseRoom turns them on.
    /// </summary>
    private void Awake()
    {
        _naviShortcutIcon.SetActive(false);
        fx_NotSelectableRoom.SetActive(false);
    }

    /// <summary>
    /// Room record that DungeonManager also holds. MoveRoom writes its position and the shop code
    /// writes its ShopData.
    /// </summary>
    public RoomData RoomData { get; set; }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="dungeonRoomManager_In">初期化データ</param>
    public void Init(DungeonRoomManager_In dungeonRoomManager_In)
    {
        // Caches the init data and the singleton managers. The GameManager singleton must already
        // exist, because every master table is read from it.
        _dungeonRoomManager_In = dungeonRoomManager_In;
        _gameManager = SingletonMonoBehaviour<GameManager>.Ins;
       _shopTableMaster=_gameManager.shopTableMaster;
        _dungeonMaster = _gameManager.dungeonMaster;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        eDUNGEONID = dungeonRoomManager_In.eDUNGEONID;
        RoomData = dungeonRoomManager_In.roomData;
        _dungeonManager = SingletonMonoBehaviour<DungeonManager>.Ins;
        _roomEventMaster = _gameManager.roomEventMaster;

        // The quest details are captured here, and every later shop draw filters tables through
        // this reference.
        _questDetails = SingletonMonoBehaviour<DungeonManager>.Ins.CurrentQuestDetails;
        _roomEvent = _roomEventMaster.EVENTs.Find(ev => ev.ID == RoomData.eROOMTYPE);
        // The int overload of Random.Range excludes its upper bound. With ROOMLIFEMAX 6 the level
        // is 2 to 5, and with ROOMLIFEMAX 2 it is always 2.
        _roomLevel = UnityEngine.Random.Range(2, _roomEvent.ROOMLIFEMAX);
        // Hides the tile and its children before the coroutine starts, so the build-up animation
        // fades them in from zero.
        Initialized();
        // The coroutine's first statement yields a WaitForSeconds, so the list filling and shop
        // setup below run before any of its animation steps.
        StartCoroutine(DungeonRoomCreateAnimation(dungeonRoomManager_In.wait, dungeonRoomManager_In.RoomCreateBgmFlg, dungeonRoomManager_In.uniTaskCompletion));

        _wallObjects.Add(_roomWall1);
        _wallObjects.Add(_roomWall2);
        _wallObjects.Add(_roomWall3);
        _wallObjects.Add(_roomWall4);

        _roomObjects.Add(_room_Obj_T);
        _roomObjects.Add(_room_Obj_TR);
        _roomObjects.Add(_room_Obj_TL);
        _roomObjects.Add(_room_Obj_B);
        _roomObjects.Add(_room_Obj_BR);
        _roomObjects.Add(_room_Obj_BL);
        _roomObjects.Add(_room_Obj_LB);
        _roomObjects.Add(_room_Obj_LT);
        _roomObjects.Add(_room_Obj_RT);
        _roomObjects.Add(_room_Obj_RB);
        // Generates shop stock for shop rooms. It must run after RoomData, _roomEvent and
        // _questDetails are set above.
        SetDungeonRoomEvent();
        rOOM_CONDITION = EROOM_CONDITION.NONE;
    }

    /// <summary>
    /// 地形エフェクトの設定
    /// </summary>
    void SetTerrainEffect()
    {
        Debug.Log("==> Call SetTerrainEffect");

        // Spawns the terrain visuals for the room's terrain id under _terrainEffectPanel. The save
        // data's current position is compared with the room Id, so the room the player stands in
        // gets no terrain visuals.
        SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        // 現在地ならエフェクトを設定しない
        if (saveData.currentDungeon != null && saveData.currentDungeon.CurrentPos == RoomData.Id)
        {
            Debug.Log("SetTerrainEffect CurrentPos Not Effect");
            return;
        }
        // A room whose terrain id is NONE adds nothing.
        if (RoomData.e_TERRAIN_ID != TE.E_TERRAIN_ID.NONE)
        {
            TerrainEffect terrainEffect = SingletonMonoBehaviour<GameManager>.Ins.terrainEffectMaster.TEs.Find(te => te.ID == RoomData.e_TERRAIN_ID);

            if (terrainEffect == null)
            {
                Debug.Log("SetTerrainEffect null");
                return;
            }

            // 見た目エフェクト
            foreach (TerrainViewFx dungeonViewEffect in terrainEffect.DungeonPanelTerrainFxs)
            {

                // Each visual effect is looked up in the cut FX master by id. A missing entry is
                // logged and skipped, so the remaining effects still spawn.
                CutFx cutFx = SingletonMonoBehaviour<GameManager>.Ins.cutFxMaster.CFXs.Find(fx => fx.ID == dungeonViewEffect.EFXID);

                if (cutFx == null)
                {
                    Debug.Log("SetTerrainEffect cutFx null");
                    continue;
                }
                TerrainEffectData terrainEffectData = new TerrainEffectData();
                // Spawned effects are recorded in _terrainEffects so ClearTerrainEffect can
                // destroy them.
                terrainEffectData.Obj = SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(cutFx.FXOBJ, _terrainEffectPanel.transform, dungeonViewEffect.POS);
                _terrainEffects.Add(terrainEffectData);
            }

            // Obj設定
            foreach (TerrainViewObj terrainViewObj in terrainEffect.DungeonPanelTerrainObjs)
            {
                // Static terrain objects follow the same lookup-and-spawn pattern through the cut
                // object master.
                CutObj cutObj = SingletonMonoBehaviour<GameManager>.Ins.cutObjMaster.CFOBJ.Find(co => co.ID == terrainViewObj.EOBJID);
                if (cutObj == null)
                {
                    Debug.Log("SetTerrainEffect cutFx null");
                    continue;
                }
                TerrainEffectData terrainEffectData = new TerrainEffectData();
                terrainEffectData.Obj = SingletonMonoBehaviour<UtilityManager>.Ins.CreObj(cutObj.OBJ, _terrainEffectPanel.transform, terrainViewObj.POS);
                _terrainEffects.Add(terrainEffectData);
            }
        }
    }

    /// <summary>
    /// 地形エフェクトの削除
    /// </summary>
    void ClearTerrainEffect()
    {
        Debug.Log("==> Call ClearTerrainEffect");
        // Destroys every tracked terrain object and empties the list. It is safe to call when
        // nothing was spawned.
        foreach (TerrainEffectData terrainEffectData in _terrainEffects)
        {
            // Unity's == reports a destroyed object as null, so entries whose object is already
            // gone are skipped.
            if (terrainEffectData.Obj != null)
            {
                Destroy(terrainEffectData.Obj);
                terrainEffectData.Obj = null;
            }
        }
        _terrainEffects.Clear();
    }

    /// <summary>
    /// Switches the room to another event type. It re-reads the event, rerolls the level with the
    /// same 2 to ROOMLIFEMAX-1 range as Init, updates the icon, and then rebuilds terrain visuals
    /// if terrain is enabled for the type.
    /// </summary>
    public void UpdateRoomEvent(EROOMTYPE eROOMTYPE)
    {
        _roomEvent = _roomEventMaster.EVENTs.Find(ev => ev.ID == eROOMTYPE);
        _roomLevel = UnityEngine.Random.Range(2, _roomEvent.ROOMLIFEMAX);
        RoomData.eROOMTYPE = eROOMTYPE;
        // UpdateRoomPanel may also run SetDungeonRoomEvent, which creates shop stock, before the
        // terrain step below.
        UpdateRoomPanel(eROOMTYPE);
        // Terrain visuals are cleared in both branches. The enabled branch then respawns them for
        // the new type, so the old type's visuals never remain.
        if (!_systemVariableMaster.ScreenDungeon.IsTerrainEnable(eROOMTYPE))
        {
            ClearTerrainEffect();
            return;
        }
        else
        {
            ClearTerrainEffect();
            SetTerrainEffect();
        }
    }
    /// <summary>
    /// ダンジョンイベントセットアップ
    /// </summary>
    public void SetDungeonRoomEvent()
    {
        // Needs only setup for shop rooms; every other event type falls through and does nothing.
        QuestRoomTypeDetails questRoomTypeDetails = _questDetails.eROOMTYPEs.Find(er => er.eROOMTYPE == RoomData.eROOMTYPE);
        if (_roomEvent.ID == EROOMTYPE.SHOP)
        {
            // The room's step distance from the origin limits which quest shop tables apply. A
            // table with Step 2 is included at step 2 or farther.
            int step = StepCount(RoomData.Id);
            List<ESHOPTABLEID> listeSHOPTABLEID = new List<ESHOPTABLEID>();
            _questDetails.dungeonShops.ForEach(sp =>
            {
                if (sp.Step <= step)
                {
                    listeSHOPTABLEID.Add(sp.eSHOPTABLEID);
                }
            });
            // Existing stock is kept, so a later panel update does not reroll the shop. CreateShop
            // is the path that always rerolls.
            if (RoomData.ShopData == null)
            {
                    RoomData.ShopData = new ShopData();
                    // ShopData is passed by ref so the lottery fills the object stored on
                    // RoomData.
                    ShopLottery( listeSHOPTABLEID, ref RoomData.ShopData);
            }
        }


    }

    /// <summary>
    /// 表示をもとに戻す
    /// </summary>
    public void ResetRoomPanelAnimation()
    {
        // まずは見まえる
        _sprite_Panel_Icon.SetActive(true);
        // Restores both the CanvasGroup alpha and the sprite alpha, because the hide methods lower
        // both layers.
        _sprite_Panel_Icon.GetComponent<CanvasGroup>().alpha = 1f;
        _sprite_Pabel_Base.SetActive(true);
        _sprite_Pabel_Base.GetComponent<CanvasGroup>().alpha = 1f;
        // Only the alpha channel changes, so the RGB tint, such as the event base colour, is kept.
        _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color = new Color(_sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.r, _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.g, _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.b, 1);
        _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color = new Color(_sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.r, _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.g, _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.b, 1);
        // Passes the icon's Animator to UtilityManager.ResetTriggers so that trigger state from
        // before the reset is cleared.
        _gameManager.GetComponent<UtilityManager>().ResetTriggers(_sprite_Panel_Icon.GetComponent<Animator>());
    }
    /// <summary>
    /// Swaps the icon to the new type. If terrain is disabled for that type, it only clears terrain
    /// visuals; otherwise it reruns shop setup.
    /// </summary>
    public void UpdateRoomPanel(EROOMTYPE eROOMTYPE)
    {
        _sprite_Panel_Icon.GetComponent<DungeonPanelManager>().UpdateType(eROOMTYPE);
        if (!_systemVariableMaster.ScreenDungeon.IsTerrainEnable(eROOMTYPE))
        {
            ClearTerrainEffect();
            return;
        }
        else
        {
            SetDungeonRoomEvent();
        }
    }
    public void IconAnimation(string trigger)
    {

        // The start room's icon ignores every animation trigger.
        if(_roomEvent.ID == EROOMTYPE.START)
        {
            return;
        }
        else
        {
            _sprite_Panel_Icon.GetComponent<Animator>().SetTrigger(trigger);
        }
        
    }

    /// <summary>
    /// ダンジョンルーム開始処理
    /// </summary>
    public void StartDungeonRoomEvent()
    {
    }

    //開部屋エフェクト
    public void OpenRoomFx()
    {
        // Marks the room selectable and restarts the selectable particles. Unlike StopOpenRoomFx,
        // it does not check fx_SelectableRoom for null.
        rOOM_CONDITION = EROOM_CONDITION.OPEN;
        fx_SelectableRoom.SetActive(true);
        UnityEngine.ParticleSystem particleSystem = fx_SelectableRoom.GetComponent<ParticleSystem>();
        particleSystem.Play();
    }
    //開部屋エフェクト
    public void StopOpenRoomFx()
    {
        // Resets the state to NONE even when the effect object is missing.
        rOOM_CONDITION = EROOM_CONDITION.NONE;
        if (fx_SelectableRoom != null)
        {
            fx_SelectableRoom.SetActive(false);
        }
    }

    /// <summary>
    /// 閉じる前の状態
    /// </summary>
    public void StopPreCloseRoom()
    {
        rOOM_CONDITION = EROOM_CONDITION.NONE;
        // Undoes PreCloseRoom. It restores the room only while the not-selectable effect is
        // active, which is the state PreCloseRoom leaves behind; otherwise only the state becomes
        // NONE.
        if (fx_NotSelectableRoom != null&&(fx_NotSelectableRoom.activeSelf))
        {
            fx_NotSelectableRoom.SetActive(false);
            foreach (var room in _roomObjects)
            {
                // Props tween back to the enabled colour over the same fade time that PreCloseRoom
                // used to grey them.
                room.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemColorEnable, _room_tile_Fade);
            }
            _sprite_Panel_Icon.SetActive(true);
            _sprite_Pabel_Base.SetActive(true);
            // Re-enables the icon Animator that PreCloseRoom disabled.
            _sprite_Panel_Icon.GetComponent<Animator>().enabled = true;
            _sprite_Panel_Icon.GetComponent<SpriteRenderer>().material = _systemVariableMaster.MaterialVariable.Un_lit;
            // The sprite alpha jumps to 1 while the CanvasGroup fades in, which restores both
            // layers that PreCloseRoom set to zero.
            SetSpriteRendererAlpha(1, _sprite_Panel_Icon);
            SetSpriteRendererAlpha(1, _sprite_Pabel_Base);
            _sprite_Panel_Icon.GetComponent<CanvasGroup>().DOFade(1, _room_tile_Fade);
            _sprite_Pabel_Base.GetComponent<CanvasGroup>().DOFade(1, _room_tile_Fade);
            _roomTile.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemAlphaDefult, _room_tile_Fade);

            // Replays the icon's born trigger after the restore, waiting the configured
            // panel-event time.
            StartCoroutine(ActionPanelAnimeBorn( _systemVariableMaster.ScreenDungeon.WaitLacrimaPanelEvent));

        }
    }


    /// <summary>
    /// Greys the room out while it stays on the map. Terrain visuals are cleared, props take the
    /// disabled colour, the tile takes the cost-done colour, the icon and base are hidden at once
    /// and faded by CanvasGroup, and the not-selectable particles play.
    /// </summary>
    public void PreCloseRoom()
{
        rOOM_CONDITION = EROOM_CONDITION.PRECLOSE;
        if (fx_NotSelectableRoom != null&&(!fx_NotSelectableRoom.activeSelf))
        {
            fx_NotSelectableRoom.SetActive(true);
        }
        ClearTerrainEffect();
        foreach (var room in _roomObjects)
        {
            room.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemColorDisable, _room_tile_Fade);
        }
        _roomTile.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemColorCostDone, _room_tile_Fade);
        // Disabling the Animator freezes the icon animation; StopPreCloseRoom turns it back on.
        _sprite_Panel_Icon.GetComponent<Animator>().enabled = false;
        _sprite_Panel_Icon.GetComponent<SpriteRenderer>().material = _systemVariableMaster.MaterialVariable.Un_lit;
        SetSpriteRendererAlpha(0, _sprite_Panel_Icon);
        SetSpriteRendererAlpha(0, _sprite_Pabel_Base);
        _sprite_Panel_Icon.GetComponent<CanvasGroup>().DOFade(0, _room_tile_Fade);
        _sprite_Pabel_Base.GetComponent<CanvasGroup>().DOFade(0, _room_tile_Fade);
        // Stops the icon's own panel effects.
        _sprite_Panel_Icon.GetComponent<DungeonPanelManager>().StopPanelEffect();
        fx_NotSelectableRoom.SetActive(true);
        ParticleSystem particleSystem = fx_NotSelectableRoom.GetComponent<ParticleSystem>();
        particleSystem.Play();
    }

    /// <summary>
    /// SpriteRenderer.color returns a Color struct copy, so the alpha is changed on a local copy
    /// and written back. Setting color.a on the property directly would not compile.
    /// </summary>
    private void SetSpriteRendererAlpha(float alpha, GameObject gameObject)
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    /// <summary>
    /// Final room state. The icon and base fade to the zero-alpha system colour, the tile, walls
    /// and props fade to the disabled colour, and panel effects and terrain visuals are removed.
    /// </summary>
    public void CloseRoom()
    {
        rOOM_CONDITION = EROOM_CONDITION.CLOSE;
        _sprite_Panel_Icon.GetComponent<Animator>().enabled = false;
        _sprite_Panel_Icon.GetComponent<SpriteRenderer>().material = _systemVariableMaster.MaterialVariable.Un_lit;
        _sprite_Panel_Icon.GetComponent<CanvasGroup>().DOFade(0, _room_tile_Fade);
        _sprite_Pabel_Base.GetComponent<CanvasGroup>().DOFade(0, _room_tile_Fade);
        _roomTile.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemColorDisable, _room_tile_Fade);
        _sprite_Panel_Icon.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemAlphaZero, _room_tile_Fade);
        _sprite_Pabel_Base.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemAlphaZero, _room_tile_Fade);
        if (fx_SelectableRoom != null)
        {
            fx_NotSelectableRoom.SetActive(false);
        }
        _sprite_Panel_Icon.GetComponent<DungeonPanelManager>().StopPanelEffect();
        foreach (var room in _wallObjects)
        {
            room.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemColorDisable, _room_tile_Fade);
        }
        foreach (var room in _roomObjects)
        {
            room.GetComponent<SpriteRenderer>().DOColor(_systemVariableMaster.SystemColor.SystemColorDisable, _room_tile_Fade);
        }
        if (fx_SelectableRoom != null)
        {
            StopOpenRoomFx();
            // StopOpenRoomFx resets the condition to NONE; a closed room stays CLOSE.
            rOOM_CONDITION = EROOM_CONDITION.CLOSE;
        }

        ClearTerrainEffect();
    }


    /// <summary>
    /// Build-up sequence that Init starts. The completion source lets an async caller await the end
    /// of the sequence, and null is accepted when no caller waits.
    /// </summary>
    private IEnumerator DungeonRoomCreateAnimation(float wait, bool RoomCreateBgmFlg, UniTaskCompletionSource uniTaskCompletion)
    {

        // Delays the whole sequence by the caller's wait value.
        yield return new WaitForSeconds(wait);

        // Panel setup depends on the type. NONE rooms keep an invisible panel, the start room
        // passes DungeonManager's GetStartAC result to the panel, and every other type passes
        // null.
        switch (_roomEvent.ID)
        {
            case EROOMTYPE.NONE:
                _sprite_Panel_Icon.GetComponent<CanvasGroup>().alpha = 0;
                _sprite_Pabel_Base.GetComponent<CanvasGroup>().alpha = 0;

                break;
            case EROOMTYPE.START:
                _sprite_Panel_Icon.SetActive(true);
                _sprite_Panel_Icon.GetComponent<CanvasGroup>().alpha = 1;
                _sprite_Panel_Icon.GetComponent<DungeonPanelManager>().Init(_roomEvent.ID, _gameManager, gameObject, _dungeonManager.GetStartAC());
                _sprite_Pabel_Base.SetActive(true);
                _sprite_Pabel_Base.GetComponent<CanvasGroup>().alpha = 1;
                _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color=_roomEvent.COLOR_PANEL_BASE;

                break;
            default:
                _sprite_Panel_Icon.SetActive(true);
                _sprite_Panel_Icon.GetComponent<CanvasGroup>().alpha = 1;
                _sprite_Panel_Icon.GetComponent<DungeonPanelManager>().Init(_roomEvent.ID, _gameManager, gameObject, null);
                _sprite_Pabel_Base.SetActive(true);
                _sprite_Pabel_Base.GetComponent<CanvasGroup>().alpha = 1;
                _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color = _roomEvent.COLOR_PANEL_BASE;

                break;
        }
        // Chooses and activates the wall slots before the tile appears, so the walls take part in
        // the drop below.
        ActiveRoom();

        _roomTile.GetComponent<CanvasGroup>().DOFade(1, _room_tile_Fade);
        // The tile starts at the configured y offset and tweens to the local origin.
        _roomTile.transform.localPosition = new Vector3(0.0f, _room_tile_start_posy, 0.0f);
        Dungeon dungeon = _dungeonMaster.DGs.Find(dg => dg.ID == eDUNGEONID);
        // Picks one of the dungeon's tile sprites at random. The int Random.Range excludes Count,
        // so every index is valid for a non-empty list.
        _roomTile.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.TILES[UnityEngine.Random.Range(0, dungeon.IMGROOM.TILES.Count)];

        _roomTile.SetActive(true);
        _roomTile.transform.DOLocalMove(new Vector3(0.0f, 0.0f, 0.0f), _room_tile_movespeed).SetEase(ease_room_move_tile);
        // Every child fades in. Tagged props may be activated and drop from above their authored
        // position, while the other children, the walls, drop to the local origin. Children that
        // Initialized left inactive fade but stay hidden.
        foreach (Transform child in _roomTile.transform)
        {
            child.gameObject.GetComponent<CanvasGroup>().DOFade(1, _room_obj_Fade);
            if (child.tag == "RoomObject")
            {
                ActiveObject(child.gameObject);
                // Saves the authored position before the offset is applied, so the tween returns
                // the prop to where the prefab placed it.
                Vector3 position = new Vector3(child.transform.localPosition.x, child.transform.localPosition.y, child.transform.localPosition.z);
                // The offset is drawn between the two configured start values, and z is reset to
                // 0. Example: an authored y of 0.5 with a drawn offset of 2 starts at 2.5 and
                // tweens back to 0.5.
                child.transform.localPosition = new Vector3(position.x, position.y + UnityEngine.Random.Range(_room_obj_start_posy_max, _room_obj_start_posy_min), 0);
                child.transform.DOLocalMove(position, UnityEngine.Random.Range(_room_obj_movespeed_min, _room_obj_movespeed_max)).SetEase(ease_room_obj);
            }
            else
            {
                // Walls ignore their authored x and z and always settle at local (0, 0, 0).
                child.transform.localPosition = new Vector3(0.0f, UnityEngine.Random.Range(_room_wall_start_posy_min, _room_wall_start_posy_max), 0);
                child.transform.DOLocalMove(new Vector3(0.0f, 0.0f, 0.0f), UnityEngine.Random.Range(_room_wall_movespeed_min, _room_wall_movespeed_max)).SetEase(ease_room_wall);
            }
        }

        // Empty rooms skip the landing particles.
        if (_roomEvent.ID != EROOMTYPE.NONE)
        {
            _landing_fx.GetComponent<ParticleSystem>().Play();
        }
        // The born sound and particles fire 0.1 seconds after the landing effects.
        yield return new WaitForSeconds(0.1f);

        // BRON SE
        if (RoomCreateBgmFlg)
        {
            // The flag lets the caller skip the creation sound for this room.
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.ROOM_BRON);
        }
        _born_fx.GetComponent<ParticleSystem>().Play();
        // Terrain visuals are added last, once the room is visible.
        SetTerrainEffect();
        // Releases the awaiting caller. TrySetResult does not throw if the source was already
        // completed.
        if (uniTaskCompletion != null)
        {
            uniTaskCompletion.TrySetResult();
        }

    }

    /// <summary>
    /// Returns the state set by the open, pre-close, close and stop methods.
    /// </summary>
    public EROOM_CONDITION GetRoomCondition()
    {
        return rOOM_CONDITION;
    }
    public void MoveRoom(Vector2 movepos, float movespeed)
    {
        // Shifts the room by a whole-cell offset. The components of movepos are truncated toward
        // zero, so (1.7, -1.2) becomes (1, -1), and with DrawPos (2, 3) the new DrawPos is (3, 2).
        int x = (int)movepos.x;
        int y = (int)movepos.y;

        int drawX = (int)RoomData.DrawPos.x;
        int drawY = (int)RoomData.DrawPos.y;

        x += drawX;
        y += drawY;

        RoomData.DrawPos = new Vector2(x, y);
        // Copies the new position to DungeonManager's record for the same Id so both records
        // agree.
        SingletonMonoBehaviour<DungeonManager>.Ins.GetRoomData(RoomData.Id).DrawPos = RoomData.DrawPos;
        Debug.Log("MoveRoom ID x:" + RoomData.Id.ToString() + " DrawPos :" + RoomData.DrawPos.ToString());
        // The GameObject tweens to the new DrawPos in local space over movespeed seconds.
        this.gameObject.transform.DOLocalMove(RoomData.DrawPos, movespeed).SetEase(ease_Move_Room);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Initialized()
    {
        // Resets only the children that have a CanvasGroup, setting them to alpha 0 and inactive;
        // children without one keep their state.
        foreach (Transform child in _roomTile.transform)
        {
            if (child.gameObject.GetComponent<CanvasGroup>() != null)
            {
                child.gameObject.GetComponent<CanvasGroup>().alpha = 0;
                child.gameObject.SetActive(false);

            }
        }
        // The tile itself is hidden too. DungeonRoomCreateAnimation reactivates it and fades it
        // in.
        _roomTile.GetComponent<CanvasGroup>().alpha = 0;
        _roomTile.SetActive(false);
    }


    /// <summary>
    /// ダンジョンパネルアニメ
    /// </summary>
    public IEnumerator ActionPanelAnimeStop(float wait)
    {
        // Sends the stop trigger and then waits, so a caller can yield for the animation time.
        IconAnimation("stop");
        yield return new WaitForSeconds(wait);
    }
    /// <summary>
    /// Fades out the event panel after a room is used, unless the event is an end room.
    /// </summary>
    public IEnumerator ActionPanelAnimeFade(float wait)
    {
        // Terrain visuals are removed before the fade, including for end rooms.
        ClearTerrainEffect();
        // Unity's == reports a destroyed object as null, so the coroutine ends if the room was
        // destroyed.
        if (gameObject == null)
            yield break;

        // End rooms keep their panel. Other rooms play the fade trigger and lose one room level.
        if (!_roomEvent.ENDROOM)
        {
            IconAnimation("fade");
            // The level never drops below 1. A level of 3 becomes 2, while a level of 1 becomes 0
            // and is set back to 1.
            _roomLevel--;
            if (_roomLevel <= 0)
            {
                _roomLevel = 1;
            }
            yield return new WaitForSeconds(wait);
            // Checked again because the room can be destroyed during the wait.
            if (gameObject == null)
                yield break;
            // After the wait, both sprites are made transparent and deactivated, so the panel
            // stays hidden until ResetRoomPanelAnimation or StopPreCloseRoom restores it.
            _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color = new Color(_sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.r, _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.g, _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.b, 0);
            _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color = new Color(_sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.r, _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.g, _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.b, 0);
            _sprite_Panel_Icon.SetActive(false);
            _sprite_Pabel_Base.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the panel at once with the same end state as ActionPanelAnimeFade's hide step, but
    /// with no trigger, no level change and no end-room check.
    /// </summary>
    public void ActionPanelHidden()
    {
        if(gameObject == null)
            return;
        _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color = new Color(_sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.r, _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.g, _sprite_Pabel_Base.GetComponent<SpriteRenderer>().color.b, 0);
        _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color = new Color(_sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.r, _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.g, _sprite_Panel_Icon.GetComponent<SpriteRenderer>().color.b, 0);
        _sprite_Panel_Icon.SetActive(false);
        _sprite_Pabel_Base.SetActive(false);
    }
    /// <summary>
    /// Plays the born trigger and waits the given time; StopPreCloseRoom runs it after restoring
    /// the panel.
    /// </summary>
    public IEnumerator ActionPanelAnimeBorn(float wait)
    {
        Debug.Log("=> Call ActionPanelAnimeBorn");
        IconAnimation("born");
        yield return new WaitForSeconds(wait);
    }

    //ダンジョンパネルアニメready
    public IEnumerator ActionPanelAnimeReady(float wait)
    {
        Debug.Log("=> Call ActionPanelAnimeReady");
        // Tutorial room types use a level-specific born trigger, so a _roomLevel of 3 sends
        // born_3. A level outside 1 to 5 sends no trigger at all.
        if (_roomEvent.ID == EROOMTYPE.TUTORIAL_LACRIMA_START || _roomEvent.ID == EROOMTYPE.TUTORIAL_LACRIMA_END || _roomEvent.ID == EROOMTYPE.TUTORIAL_LACRIMA)
        {
            switch (_roomLevel)
            {
                case 1:
                    IconAnimation("born_1");
                    break;
                case 2:
                    IconAnimation("born_2");
                    break;
                case 3:
                    IconAnimation("born_3");
                    break;
                case 4:
                    IconAnimation("born_4");
                    break;
                case 5:
                    IconAnimation("born_5");
                    break;
            }
        }
        else
        {
            // Every other type uses the plain born trigger.
            IconAnimation("born");
        }
        // Yields one frame so the method can be run as a coroutine.
        yield return null;

    }

    /// <summary>
    /// 部屋オブジェクトの配置
    /// </summary>
    /// <param name="Object">部屋オブジェクト</param>
    private void ActiveObject(GameObject Object)
    {
        // The dungeon is looked up on every call, and its IMGROOM.OBJS list supplies the prop
        // sprite.
        Dungeon dungeon = _dungeonMaster.DGs.Find(dg => dg.ID == eDUNGEONID);
        // Only tagged props are considered; the creation loop already checks the same tag.
        if (Object.tag == "RoomObject")
        {
            // Props that lose the roll stay inactive, as Initialized left them.
            if (UnityEngine.Random.Range(0f, 1f) < _objProb)
            {
                Object.SetActive(true);
                // The int Random.Range excludes Count, so any index is valid for a non-empty OBJS
                // list.
                Object.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.OBJS[UnityEngine.Random.Range(0, dungeon.IMGROOM.OBJS.Count)];
            }
        }
    }

    /// <summary>
    /// 部屋の設定
    /// </summary>
    void ActiveRoom()
    {
        // Collects which sides have a connection. Several connections to one side set the same
        // flag, so they count once.
        bool n = false;
        bool e = false;
        bool w = false;
        bool s = false;
        Dungeon dungeon = _dungeonMaster.DGs.Find(dg => dg.ID == eDUNGEONID);

        RoomData.connectRooms.ForEach(cr =>
        {
            switch (cr.eROOMCONNECT)
            {

                case EROOMCONNECT.N:
                    n = true;
                    break;
                case EROOMCONNECT.E:
                    e = true;
                    break;
                case EROOMCONNECT.S:
                    s = true;
                    break;

                case EROOMCONNECT.W:
                    w = true;
                    break;
            }
        });
        // Encodes the sides as decimal digits, N=1000, E=100, W=10 and S=1, so each combination
        // maps to one case. Example: connections to N and S give 1001, which shows wall slots 1
        // and 2 with the NWS and NES sprites.
        int flg;
        flg = 0;
        if (n == true) flg += 1000;
        if (e == true) flg += 100;
        if (w == true) flg += 10;
        if (s == true) flg++;

        switch (flg)
        {
            // A room with no connections activates no wall slot.
            case 0:
                break;
            case 1:
                _roomWall1.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_S;
                break;
            case 10:
                _roomWall1.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_W;
                break;
            case 11:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_WS;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_WS;
                break;
            case 100:
                _roomWall1.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_E;
                break;
            case 101:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_ES;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_ES;
                break;
            case 110:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NEW;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EWS;
                break;
            case 111:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall3.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EWS;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_ES;
                _roomWall3.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_WS;
                break;
            case 1000:
                _roomWall1.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_N;
                break;
            case 1001:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NWS;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NES;
                break;
            case 1010:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NW;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NW;
                break;
            case 1011:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall3.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NWS;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NW;
                _roomWall3.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_WS;
                break;
            case 1100:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NE;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NE;
                break;
            case 1101:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall3.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NES;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NE;
                _roomWall3.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_WS;
                break;
            case 1110:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall3.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_NEW;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NW;
                _roomWall3.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NE;
                break;
            // All four sides connected is the only case that uses the fourth slot; each slot shows
            // one of the four edge sprites.
            case 1111:
                _roomWall1.SetActive(true);
                _roomWall2.SetActive(true);
                _roomWall3.SetActive(true);
                _roomWall4.SetActive(true);
                _roomWall1.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NE;
                _roomWall2.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_ES;
                _roomWall3.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_WS;
                _roomWall4.GetComponent<SpriteRenderer>().sprite = dungeon.IMGROOM.ROOMWALL_EDGE_NW;
                break;

        }

    }

    /// <summary>
    /// Unlike SetDungeonRoomEvent, always replaces RoomData.ShopData with a fresh draw and returns
    /// it.
    /// </summary>
    public ShopData CreateShop()
    {
        // Uses the same step-based table filter as SetDungeonRoomEvent.
        int step = StepCount(RoomData.Id);
        List<ESHOPTABLEID> listeSHOPTABLEID = new List<ESHOPTABLEID>();
        _questDetails.dungeonShops.ForEach(sp =>
        {
            if (sp.Step <= step)
            {
                listeSHOPTABLEID.Add(sp.eSHOPTABLEID);
            }
        });
        RoomData.ShopData = new ShopData();
        ShopLottery(listeSHOPTABLEID, ref RoomData.ShopData);


        return RoomData.ShopData;
    }

    public void SetNaviIcon()
    {
        // The icon is always shown. A direction key override is set only when RoomData.Id equals
        // one of the four CommonData neighbour offsets; any other room keeps the default key.
        _naviShortcutIcon.SetActive(true);
        if (RoomData.Id == CommonData.RoomDataPos_E)
        {
            _naviShortcutIcon.GetComponent<ButtonIndicatorController>().SetOverRideKey(ControllerObjectBase.ActionKeyName.Right);
        }else if(RoomData.Id == CommonData.RoomDataPos_W)
        {
            _naviShortcutIcon.GetComponent<ButtonIndicatorController>().SetOverRideKey(ControllerObjectBase.ActionKeyName.Left);
        }
        else if (RoomData.Id == CommonData.RoomDataPos_S)
        {
            _naviShortcutIcon.GetComponent<ButtonIndicatorController>().SetOverRideKey(ControllerObjectBase.ActionKeyName.Down);
        }else if (RoomData.Id == CommonData.RoomDataPos_N)
        {
            _naviShortcutIcon.GetComponent<ButtonIndicatorController>().SetOverRideKey(ControllerObjectBase.ActionKeyName.Up);
        }
    }

    /// <summary>
    /// Hides the navigation icon that SetNaviIcon showed.
    /// </summary>
    public void CleaNaviIcon()
    {
        _naviShortcutIcon.SetActive(false);
    }



    public ButtonIndicatorController GetButtonIndicatorController()
    {
        return _buttonIndicator;
    }
    public Button GetButton()
    {
        return _roomButton;
    }
    #region ShopUtil

    /// <summary>
    /// Counts moves from (0, 0) to correntPos. Each move adds one CommonData neighbour offset
    /// chosen by whether x and y are still below the target, and a coordinate that is equal to or
    /// past the target counts as not below. The loop exits only when both coordinates match
    /// exactly.
    /// </summary>
    public int StepCount(Vector2 correntPos)
    {
        Vector2 drawPos = new Vector2(0, 0);
        int step = 0;
        while (drawPos.x != correntPos.x || drawPos.y != correntPos.y)
        {
            bool isPlusX;
            if (drawPos.x < correntPos.x)
            {
                isPlusX = true;
            }
            else
            {
                isPlusX = false;
            }

            bool isPlusY;
            if (drawPos.y < correntPos.y)
            {
                isPlusY = true;
            }
            else
            {
                isPlusY = false;
            }

            // Mapping: if x and y are both below the target, RoomDataPos_N is added; if only x is
            // below, RoomDataPos_E; if only y is below, RoomDataPos_W; if neither is below,
            // RoomDataPos_S.
            if (isPlusX && isPlusY)
            {
                drawPos += CommonData.RoomDataPos_N;
            }
            else if (isPlusX && !isPlusY)
            {
                drawPos += CommonData.RoomDataPos_E;
            }
            else if (!isPlusX && isPlusY)
            {
                drawPos += CommonData.RoomDataPos_W;
            }
            else if (!isPlusX && !isPlusY)
            {
                drawPos += CommonData.RoomDataPos_S;
            }
            step++;
        }
        return step;
    }


    /// <summary>
    /// Merge buffers reused by every ShopLottery call. Their probability lists are recreated at the
    /// start of each call.
    /// </summary>
    SHOP.ItemShopTable _itemShopTable = new SHOP.ItemShopTable();
    SHOP.AmuletShopTable _amuletShopTable = new SHOP.AmuletShopTable();
    SHOP.LacrimaShopTable _lacrimaShopTable = new SHOP.LacrimaShopTable();
    SHOP.MagicShopTable _magicShopTable = new SHOP.MagicShopTable();



    /// <summary>
    /// 抽選処理
    /// </summary>
    /// <param name="eSHOPTABLEIDs"></param>
    public void ShopLottery(List<ESHOPTABLEID> eSHOPTABLEIDs, ref ShopData shopData)
    {
        // Fills shopData for shop positions 0 to 5. The listed tables are merged by category,
        // categories with positive NUM and TBLEPROB become candidates, and for each position
        // Choose picks a category from the TBLEPROB list and then an entry from that category's
        // PROB list.
        UtilityManager utilityManager=new UtilityManager();
        // With no table reachable yet, shopData is left untouched.
        if (eSHOPTABLEIDs.Count == 0)
        {
            return;
        }
        _itemShopTable.iTEMPROBs = new List<ITEMPROB>();
        _amuletShopTable.aMULETROBs = new List<AMULETROB>();
        _lacrimaShopTable.lACRIMAPROBs = new List<LACRIMAPROB>();
        _magicShopTable.mAGICPROBs = new List<MAGICPROB>();
        eSHOPTABLEIDs.ForEach(es =>
             {
                 ShopTable shopTable = _shopTableMaster.SHOPTABLES.Find(STM => STM.ID == es);
                 if (shopTable.itemShopTable != null)
                 {
                     // Entries from all tables are concatenated. A value of -1 in TBLEPROB or NUM
                     // keeps the value an earlier table set. Example: table A with NUM 3 followed
                     // by table B with NUM -1 leaves NUM at 3, while B with NUM 5 would replace
                     // it.
                     _itemShopTable.iTEMPROBs.AddRange(shopTable.itemShopTable.iTEMPROBs);
                     if (shopTable.itemShopTable.TBLEPROB != -1)
                     {
                         _itemShopTable.TBLEPROB = shopTable.itemShopTable.TBLEPROB;
                     }
                     if (shopTable.itemShopTable.NUM != -1)
                     {
                         _itemShopTable.NUM = shopTable.itemShopTable.NUM;
                     }
                 }
                 if (shopTable.amuletShopTable != null)
                 {
                     _amuletShopTable.aMULETROBs.AddRange(shopTable.amuletShopTable.aMULETROBs);
                     if (shopTable.amuletShopTable.TBLEPROB != -1)
                     {
                         _amuletShopTable.TBLEPROB = shopTable.amuletShopTable.TBLEPROB;
                     }
                     if (shopTable.amuletShopTable.NUM != -1)
                     {
                         _amuletShopTable.NUM = shopTable.amuletShopTable.NUM;
                     }
                 }

                 if (shopTable.lacrimaShopTable != null)
                 {
                     _lacrimaShopTable.lACRIMAPROBs.AddRange(shopTable.lacrimaShopTable.lACRIMAPROBs);
                     if (shopTable.lacrimaShopTable.TBLEPROB != -1)
                     {
                         _lacrimaShopTable.TBLEPROB = shopTable.lacrimaShopTable.TBLEPROB;
                     }
                     if (shopTable.lacrimaShopTable.NUM != -1)
                     {
                         _lacrimaShopTable.NUM = shopTable.lacrimaShopTable.NUM;
                     }

                 }

                 if (shopTable.magicShopTable != null)
                 {
                     _magicShopTable.mAGICPROBs.AddRange(shopTable.magicShopTable.mAGICPROBs);
                     if (shopTable.magicShopTable.TBLEPROB != -1)
                     {
                         _magicShopTable.TBLEPROB = shopTable.magicShopTable.TBLEPROB;
                     }
                     if (shopTable.magicShopTable.NUM != -1)
                     {
                         _magicShopTable.NUM = shopTable.magicShopTable.NUM;
                     }
                 }
             });
        //>========================================================================================================
        // 全販売するリストの確率を取得

        List<ShopListChoice> shopListChoices = new List<ShopListChoice>();

        ShopListChoice aa = null;
        // A category takes part only when its merged NUM and TBLEPROB are both above zero. ITEM,
        // AMULET, LACRIMA and MAGIC are added in that order.
        if (_itemShopTable.NUM > 0 && _itemShopTable.TBLEPROB > 0)
        {
            aa = new ShopListChoice();
            aa.eSHOPLIST = ESHOPLIST.ITEM;
            aa.Prob = _itemShopTable.TBLEPROB;
            aa.Num = _itemShopTable.NUM;
        }
        if (aa != null)
        {
            shopListChoices.Add(aa);
        }
        ShopListChoice bb = null;
        if (_amuletShopTable.NUM > 0 && _amuletShopTable.TBLEPROB > 0)
        {
            bb = new ShopListChoice();
            bb.eSHOPLIST = ESHOPLIST.AMULET;
            bb.Prob = _amuletShopTable.TBLEPROB;
            bb.Num = _amuletShopTable.NUM;
        }
        if (bb != null)
        {
            shopListChoices.Add(bb);
        }
        ShopListChoice cc = null;
        if (_lacrimaShopTable.NUM > 0 && _lacrimaShopTable.TBLEPROB > 0)
        {

            cc = new ShopListChoice();
            cc.eSHOPLIST = ESHOPLIST.LACRIMA;
            cc.Prob = _lacrimaShopTable.TBLEPROB;
            cc.Num = _lacrimaShopTable.NUM;
        }
        if (cc != null)
        {
            shopListChoices.Add(cc);
        }
        ShopListChoice dd = null;
        if (_magicShopTable.NUM > 0 && _magicShopTable.TBLEPROB > 0)
        {
            dd = new ShopListChoice();
            dd.eSHOPLIST = ESHOPLIST.MAGIC;
            dd.Prob = _magicShopTable.TBLEPROB;
            dd.Num = _magicShopTable.NUM;
        }
        if (dd != null)
        {
            shopListChoices.Add(dd);
        }

        // Choice holds the category weights in the same order as shopListChoices, so one index
        // from Choose addresses both lists.
        List<float> Choice = new List<float>();

        shopListChoices.ForEach(sc =>
        {
            float prob = sc.Prob;
            Choice.Add(prob);



        });
        // If no category qualifies, an error is logged and shopData stays as it was passed in.
        if (Choice.Count == 0)
        {
            Debug.LogError("Error Shop Table 未設定");
            return;
        }
        //>==========================================================================================
        //各販売商品の確率テーブル求める

        List<float> itable = new List<float>();
        // Weights for items, magic and lacrima stay fixed for the whole call. atable is rebuilt on
        // each amulet draw because the amulet candidates change.
        List<float> atable = new List<float>();
        List<float> mtable = new List<float>();
        List<float> ltable = new List<float>();

        // itable follows the order of iTEMPROBs, so an index drawn from it addresses the matching
        // entry.
        _itemShopTable.iTEMPROBs.ForEach(it =>
        {
            float prob = it.PROB;
            itable.Add(prob);

        });
        _magicShopTable.mAGICPROBs.ForEach(it =>
        {
            float prob = it.PROB;
            mtable.Add(prob);
        });
        _lacrimaShopTable.lACRIMAPROBs.ForEach(it =>
        {
            float prob = it.PROB;
            ltable.Add(prob);
        });

        //>==========================================================================================
        //アミュレットに関しては現在装備中のアミュレットを除外する
        //重複を防ぐ

        AmuletShopTable amuletShopTable = new AmuletShopTable();
        // Candidate amulets for the current draw, rebuilt each time the AMULET case runs.
        amuletShopTable.aMULETROBs = new List<AMULETROB>();

        //選んだアミュレットを入れる
        List<EAMULETID> listEAMULETIDs = new List<EAMULETID>();



        // i is the shop position and advances only when a position is settled, so the loop runs
        // until positions 0 to 5 are handled. listEAMULETIDs records the amulets already placed,
        // so one amulet is not offered twice.
        for (int i = 0; i < 6;)
        {
            List<float> alist = new List<float>();
            // The result is an index into Choice and therefore into shopListChoices.
            int listcost = utilityManager.Choose(Choice);
            switch (shopListChoices[listcost].eSHOPLIST)
            {
                //>==============================================================
                case ESHOPLIST.ITEM:
                    ItemShopData itemShopData = new ItemShopData();


                    int itemnum = utilityManager.Choose(itable);
                    // The drawn index is range-checked. An out-of-range result logs an error but
                    // still uses up the position, which leaves that position empty.
                    if (_itemShopTable.iTEMPROBs.Count > itemnum && 0 <= itemnum)
                    {
                        itemShopData.ID = _itemShopTable.iTEMPROBs[itemnum].ID;
                        itemShopData.SHOPPOS = i;
                        itemShopData.SOLDOUT = false;
                        // The quantity comes from the table entry.
                        itemShopData.Num = _itemShopTable.iTEMPROBs[itemnum].Num;
                        shopData.ITEMIDs.Add(itemShopData);
                    }
                    else
                    {
                        Debug.LogError(_systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty
                                        + "iTEMPROBs" + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty2
                                        + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty3
                                        + "iTEMPROBs" + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty4);
                    }
                    i++;
                    break;
                    //>==============================================================
                case ESHOPLIST.AMULET:
                    //リストのクリアー
                    amuletShopTable.aMULETROBs.Clear();
                    atable.Clear();
                    //所有しているアミュレットを除外
                    foreach (AMULETROB it in _amuletShopTable.aMULETROBs)
                    {
                        // An amulet becomes a candidate when CheckCurrentAmuletDuplication returns
                        // true for it, any clear-cut condition on it is met, and it has not
                        // already been placed in this shop.
                        if (SingletonMonoBehaviour<AmuletEffectManager>.Ins.CheckCurrentAmuletDuplication(it.ID))
                        {
                            //出現条件が設定されている場合

                            Amulet condition_amulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == it.ID);
                            // Amulets that have a CON_CLEAR_CUTID are offered only when IsCLEARCUT
                            // passes for that cut.
                            if (condition_amulet.CON_CLEAR_CUTID != CUT.ECUTID.NONE)
                            {
                                if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(condition_amulet.CON_CLEAR_CUTID))
                                {
                                    if (listEAMULETIDs.FindIndex(dc => dc == it.ID) == -1)
                                    {
                                        amuletShopTable.aMULETROBs.Add(it);
                                    }
                                }
                            }
                            else
                            {
                                if (listEAMULETIDs.FindIndex(dc => dc == it.ID) == -1)
                                {
                                    amuletShopTable.aMULETROBs.Add(it);
                                }
                            }
                        }
                    }
                    //テーブル設定
                    amuletShopTable.aMULETROBs.ForEach(it =>
                    {
                        float prob = it.PROB;
                        atable.Add(prob);

                    });
                    AmuletShopData amuletShopData = new AmuletShopData();

                    // atable was rebuilt from the filtered candidates above, so the drawn index
                    // refers to amuletShopTable, not to the merged table.
                    int anum = utilityManager.Choose(atable);

                    if (amuletShopTable.aMULETROBs.Count > anum && 0 <= anum)
                    {
                        amuletShopData.ID = amuletShopTable.aMULETROBs[anum].ID;
                        amuletShopData.SHOPPOS = i;
                        amuletShopData.SOLDOUT = false;

                        shopData.AMULETIDs.Add(amuletShopData);
                        // Records the pick so later positions skip this amulet.
                        listEAMULETIDs.Add(amuletShopData.ID);

                    }
                    else
                    {
                        // アミュレットが手に入らないとき
                        Debug.Log("販売可能なアミュレットが存在しません　アイテムで再抽選します");
                        // When no amulet is left, this category entry switches to ITEM for the
                        // rest of the call, and break leaves i unchanged so the same position is
                        // drawn again. Later draws that land on this category produce items with
                        // the amulet table's weight.
                        shopListChoices[listcost].eSHOPLIST = ESHOPLIST.ITEM;
                        break;
                    }


                    i++;
                    break;
                //>==============================================================

                case ESHOPLIST.LACRIMA:
                    LacrimaShopData lacrimaShopData = new LacrimaShopData();
                    // Lacrima positions work like item positions, including the quantity taken
                    // from the entry.
                    int lnum = utilityManager.Choose(ltable);
                    if (_lacrimaShopTable.lACRIMAPROBs.Count > lnum && 0 <= lnum)
                    {
                        lacrimaShopData.ID = _lacrimaShopTable.lACRIMAPROBs[lnum].ID;
                        lacrimaShopData.SHOPPOS = i;
                        lacrimaShopData.SOLDOUT = false;
                        lacrimaShopData.Num = _lacrimaShopTable.lACRIMAPROBs[lnum].Num;
                        shopData.LACRIMAIDs.Add(lacrimaShopData);
                    }
                    else
                    {
                        Debug.LogError(_systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty
                                        + "lACRIMAPROBs" + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty2
                                        + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty3
                                        + "lACRIMAPROBs" + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty4);
                    }
                    i++;
                    break;

                //>==============================================================
                case ESHOPLIST.MAGIC:
                    MagicShopData magicShopData = new MagicShopData();
                    int mnum = utilityManager.Choose(mtable);
                    // Magic entries carry no quantity; otherwise they follow the same range check
                    // as items.
                    if (_magicShopTable.mAGICPROBs.Count > mnum && 0 <= mnum)
                    {
                        magicShopData.ID = _magicShopTable.mAGICPROBs[mnum].ID;
                        magicShopData.SHOPPOS = i;
                        magicShopData.SOLDOUT = false;
                        shopData.eMAGICIDs.Add(magicShopData);
                    }
                    else
                    {
                        Debug.LogError(_systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty
                                + "mAGICPROBs" + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty2
                                + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty3
                                + "mAGICPROBs" + _systemVariableMaster.errorCode.Error_SHOP_Table_object_Empty4);
                    }
                    // The position is used up even when the draw failed.
                    i++;
                    break;
                    //>==============================================================
            }
        }

    }
   


    /// <summary>
    /// 確率調べて
    /// 値を返す
    /// </summary>
    /// <param name="eSHOPLIST">検査リスト</param>
    /// <param name="num">各商品の名目アイテム数</param>
    /// <param name="prob">確率テーブルのセット</param>
    /// <returns>値を返す</returns>
    ShopListChoice ProbSum(ESHOPLIST eSHOPLIST, int num, float prob)
    {
        // Builds a ShopListChoice from the given list type, count and probability. It returns null
        // unless the merged item table has a positive NUM and TBLEPROB, whatever list type is
        // passed.
        ShopListChoice shopListChoice = null;
        if (_itemShopTable.NUM > 0 && _itemShopTable.TBLEPROB > 0)
        {
            shopListChoice = new ShopListChoice();
            shopListChoice.eSHOPLIST = eSHOPLIST;
            shopListChoice.Prob = prob;
            shopListChoice.Num = num;
        }
        return shopListChoice;
    }



    #endregion

    #region Navigation

    /// <summary>
    /// 拡張用
    /// </summary>
    [SerializeField]
    public GameObject _landing_fx;

    /// <summary>
    /// Played on every created room, 0.1 seconds after the landing effect.
    /// </summary>
    [SerializeField]
    public GameObject _born_fx;

    /// <summary>
    /// Shown by OpenRoomFx and hidden by StopOpenRoomFx.
    /// </summary>
    [SerializeField]
    public GameObject fx_SelectableRoom;
    /// <summary>
    /// Hidden in Awake, shown by PreCloseRoom, and hidden again by StopPreCloseRoom and CloseRoom.
    /// </summary>
    [SerializeField]
    public GameObject fx_NotSelectableRoom;

    /// <summary>
    /// Overwritten in Init with a random level, so an inspector value does not survive
    /// initialisation. ActionPanelAnimeFade lowers it, and ActionPanelAnimeReady maps it to a
    /// trigger.
    /// </summary>
    [SerializeField]
    public int _roomLevel;
    /// <summary>
    /// Taken from GameManager in Init. It supplies the colours, materials, wait times, terrain
    /// rules and error texts used throughout.
    /// </summary>
    SYS.SystemVariableMaster _systemVariableMaster;
    /// <summary>
    /// Init data kept from Init.
    /// </summary>
    DungeonRoomManager_In _dungeonRoomManager_In;

    #endregion

    #region Input

    /// <summary>
    /// Hidden in Awake and by CleaNaviIcon; SetNaviIcon shows it and may override its key.
    /// </summary>
    [SerializeField]
    public GameObject _naviShortcutIcon;

    [SerializeField]
    public InputActionReference _actionUP;

    [SerializeField]
    public InputActionReference _actionDown;
    [SerializeField]
    public InputActionReference _actionLeft;

    [SerializeField]
    public InputActionReference _actionRight;
    /// <summary>
    /// Parent transform for spawned terrain effects and objects.
    /// </summary>
    [SerializeField]
    private GameObject _terrainEffectPanel;
    #endregion
}
