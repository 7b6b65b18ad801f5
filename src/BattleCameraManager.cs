/*
 * Drives the battle main camera in two modes: in follow mode ProCamera2D and its ZoomToFitTargets
 * extension track registered targets inside zoom limits read from
 * GameManager.Ins.systemVariableMaster, and in manual mode both components are switched off while
 * position and orthographic size are set or tweened directly with DOTween. Every component is
 * looked up on GameManager.Ins.mainCameraObject at each call, so the only state kept here is three
 * anchor objects and two tweeners. InitFocasCameraObject, or inspector assignment, must supply the
 * anchors before any method that adds them as targets. Post-processing Volume settings on the same
 * camera object are switched here too.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

using DG.Tweening;
using COMDATA;
using CUT;
using ENEMY;
using Cysharp.Threading.Tasks;
using AM;
using UnityEngine.Rendering;
using VOLUME;

/// <summary>
/// カメラの管理
/// </summary>
public class BattleCameraManager : SingletonMonoBehaviour<BattleCameraManager>
{
	/// <summary>
	/// Anchor that ReSetCamera and AddResetCameraTarget register as the only follow target; it must
	/// be assigned before either runs.
	/// </summary>
	[SerializeField]
	private GameObject _resetCameraObject;
	/// <summary>
	/// Pair with _panCameraTargetL: AddPanCameraTarget registers both, so zoom-to-fit frames the
	/// span between the two points.
	/// </summary>
	[SerializeField]
	private GameObject _panCameraTargetR;
	[SerializeField]
	private GameObject _panCameraTargetL;


	/// <summary>
	/// Last orthographic-size tween from AddZoomCameraTargetOne(obj, proc) or a timed
	/// CameraManualControl. It is kept so a later call or CameraSkip can kill it, and it is null
	/// until one of those runs.
	/// </summary>
	private Tweener _cameraZoomTweener;

	/// <summary>
	/// Assigned only by CameraManualControl when DURATION is non-zero. Tweens started by
	/// MoveCameraPos and CameraReset are not stored, so CameraSkip cannot stop them.
	/// </summary>
	private Tweener _cameraPositionTweener;

	List<GameObject> _cameraObjects = new List<GameObject>();


	public float cameraOffsetNomal { get; set; } = 0.1f;
    public float defaultCameraSize { get; set; } = 200;
    Vector3 _commandPosOffset = new Vector3(0f, 0f, 0f);
    public Vector3 defaultCameraOffset { get; set; } = new Vector3(0f, 0f, 0f);

    float _cameraPanSize = 2f;





    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="rst"></param>
    /// <param name="panR"></param>
    /// <param name="panL"></param>
    public void InitFocasCameraObject(GameObject rst, GameObject panR, GameObject panL)
    {
        // Only stores the references; the camera is unchanged until a later call adds one of these
        // anchors as a target.
        _resetCameraObject = rst;
        _panCameraTargetR = panR;
        _panCameraTargetL = panL;
    }








    /// <summary>
    /// 指定ターゲット解除
    /// </summary>
    /// <param name="Target"></param>
    public void RemoveZoomCameraTarget(GameObject Target)
    {
        //カメラにセットされているものを消す
        Debug.Log("camera lost");
        // A duration of 0f drops the target at once instead of easing its influence out.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().RemoveCameraTarget(Target.transform, 0f);
    }

    /// <summary>
    /// ターゲット全解除
    /// </summary>
    public void RemoveAllZoomCameraTarget()
    {
        //カメラにセットされているものを消す
        Debug.Log("camera lost");
        // Nearly every mode switch calls this first, so each new framing starts from an empty
        // target list and not from targets left by the previous one.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().RemoveAllCameraTargets(0f);
    }


    /// <summary>
    /// ボリューム切替
    /// </summary>
    public void SwitchVolume(bool flg)
    {
        
        Debug.Log("=> SwitchVolume");
        // Only the enabled flag changes; the assigned profile stays as it is.
        GameManager.Ins.mainCameraObject.GetComponent<Volume>().enabled = flg;
    }

    /// <summary>
    /// ボリュームセット
    /// </summary>
    public void SetVolume(VolumeProfile profile)
    {
        
        Debug.Log("=> SetVolume");
        // The profile is assigned before InitBattleVolume runs, so that call already finds the new
        // profile on the Volume.
        GameManager.Ins.mainCameraObject.GetComponent<Volume>().profile = profile;

        GameManager.Ins.mainCameraObject.GetComponent<PostVolumeManager>().InitBattleVolume();
    }


    public void InitVolume()
    {
        Debug.Log("=> InitVolume");
        // Re-enables the Volume and puts back the battle profile from master data; unlike
        // SetVolume it does not call InitBattleVolume.
        GameManager.Ins.mainCameraObject.GetComponent<Volume>().enabled = true;
        GameManager.Ins.mainCameraObject.GetComponent<Volume>().profile = GameManager.Ins.systemVariableMaster.ScreenBattle.BattleProfile;

    }

    


    /// <summary>
    /// カメラの挙動初期化
    /// </summary>
    public void ReSetCamera()
    {
        Debug.Log("=> ReSetCamera");
        // Both components are enabled first, so the offsets, borders and target set below are
        // applied to a live follow setup.
        EnabledProCamera2D();
        EnabledCameraZoomToFitTargets();
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().DisableWhenOneTarget = false;
        // カメラターゲット初期化
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().OffsetX = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultOffsetX;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultOffsetY;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomOutBorder = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultZoomOutBorder;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInBorder = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultZoomInBorder;

        // Targets are cleared between the border and limit writes and the AddCameraTarget call, so
        // the reset anchor ends up as the sole target.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().RemoveAllCameraTargets(0f);
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomOutAmount= GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultMaxZoomOutAmount;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomInAmount= GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultMaxZoomInAmount;

        // Influence 1 on both axes, a duration of 0 and no offset, so the anchor takes full effect
        // at once.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().AddCameraTarget(_resetCameraObject.transform, 1, 1, 0, Vector2.zero);

        // Size is also snapped directly, so the framing starts from the master battle size and not
        // from a size left by an earlier zoom.
        GameManager.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleCameraSize;
    }


    /// <summary>
    /// 位置移動
    /// </summary>
    /// <param name="eoldpos"></param>
    /// <param name="enewpos"></param>
    public void MoveCameraPos(EPOS eoldpos, EPOS enewpos)
    {
        Debug.Log("=> MoveCameraPos");
        Vector3 oldpos = PositionManager.GetPOS(eoldpos);
        Vector3 newpos = PositionManager.GetPOS(enewpos);

        // Turning both components off also clears all targets, so nothing pulls the camera back
        // while the tween below runs.
        DisabledProCamera2D();
        DisabledCameraZoomToFitTargets();
        GameManager.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleCameraSize;
        Vector3 target = new Vector3();
        // The move is relative: with old (0,0,0), new (2,1,0) and CameraPosOffset (0,0,-10), the
        // camera goes to local (2,1,-10) over 0.3 s.
        target = newpos - oldpos;
        target += GameManager.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset;

        // This tween is not kept in _cameraPositionTweener.
        GameManager.Ins.mainCameraObject.transform.DOLocalMove(target, 0.3f);
    }

    /// <summary>
    /// ターゲット追加
    /// </summary>
    /// <param name="obj"></param>
    public void AddZoomCameraTarget(List<GameObject> obj)
    {
        Debug.Log("=> AddZoomCameraTarget");

        EnabledProCamera2D();
        EnabledCameraZoomToFitTargets();
        // カメラターゲットを一度削除する（キャラクタがいるところ一点にズームするのを防ぐため）
        RemoveAllZoomCameraTarget();

        //カメラの追従対象を登録する
        foreach (var o in obj)
        {
            // Dead characters are skipped; if every object is dead, the camera ends with no
            // targets. Each object needs a BattleActionManager component.
            if (o.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
            {
                GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().AddCameraTarget(o.transform, 1f, 1f, 0f, new Vector2(0f, 0f));
            }
        }

        // Offsets and limits are written after the targets are registered; OffsetY and
        // MaxZoomInAmount are written later, once the size is known.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomOutAmount = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomOutAmount;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInSmoothness = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.ZoomInSmoothness;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomOutSmoothness = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.ZoomOutSmoothness;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().OffsetX = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetX;

        // The loop overwrites size for each ENEMY, so the last enemy in the list wins: [player,
        // enemy M, enemy L] gives L. With no enemy it stays S.
        ESIZE size = ESIZE.S;
        obj.ForEach(o =>
        {
            // 敵がいればその大きさを使う
            if (o.GetComponent<BattleActionManager>().charaData.eCHARATYPE == ECHARATYPE.ENEMY)
            {
                size = o.GetComponent<BattleActionManager>().charaData.enemyData.eSIZE;
            }
        });

        // These generic values remain for any size that matches no case. M changes only OffsetY,
        // so it keeps the generic MaxZoomInAmount.
        float OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetY;
        float MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount;

        switch (size)
        {
            case ESIZE.S:
                OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetY_S;
                break;
            case ESIZE.M:
                OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetY_M;
                break;
            case ESIZE.L:
                OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetY_L;
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_L;
                break;
            case ESIZE.LL:
                OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetY_LL;
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_LL;
                break;
            case ESIZE.XLL:
                // XLL and LAV also pin both zoom borders to 1. The pinned borders stay until
                // ReSetCamera, AddPanCameraTarget or AddResetCameraTarget writes new ones.
                GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomOutBorder = 1;
                GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInBorder = 1;
                OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetY_XLL;
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_XLL;
                break;
            case ESIZE.LAV:
                GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomOutBorder = 1;
                GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInBorder = 1;
                OffsetY = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.BattleCameraOffsetY_LAV;
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_LAV;
                break;
        }
        

        // Applied once after the switch so that every branch, including an unmatched size, ends
        // with a value written.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomInAmount = MaxZoom;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().OffsetY = OffsetY;
    }

    /// <summary>
    /// ターゲット追加
    /// </summary>
    /// <param name="obj"></param>
    public void AddZoomCameraTargetOne(GameObject obj)
    {
        // Single-target variant: the same clear-then-add order, but the "One" zoom limits and
        // smoothness values are used and no size lookup is made.
        Debug.Log("=> AddZoomCameraTargetOne " + obj.name);
        EnabledProCamera2D();
        EnabledCameraZoomToFitTargets();
        // カメラターゲットを一度削除する（キャラクタがいるところ一点にズームするのを防ぐため）
        RemoveAllZoomCameraTarget();
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().AddCameraTarget(obj.transform, 1f, 1f, 0f, new Vector2(0f, 0f));

        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomInAmount = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmountOne;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomOutAmount = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomOutAmountOne;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInSmoothness = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.ZoomInSmoothnessOne;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomOutSmoothness = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.ZoomOutSmoothnessOne;
        // Set to false so zoom-to-fit keeps acting even though only one target is registered.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().DisableWhenOneTarget = false;
    }
    /// <summary>
    /// Overload in which zoom-to-fit is switched off and the size is driven by a DOTween toward
    /// proc.ZoomRate. ProCamera2D still follows obj, shifted by proc's offsets.
    /// </summary>
    public void AddZoomCameraTargetOne(GameObject obj,ProCameraData proc)
    {
        Debug.Log("=> AddZoomCameraTargetOne " + obj.name);
        // カメラターゲットを一度削除する（キャラクタがいるところ一点にズームするのを防ぐため）
        RemoveAllZoomCameraTarget();
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().AddCameraTarget(obj.transform, 1f, 1f, 0f, new Vector2(0f, 0f));

        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = false;

        EnabledProCamera2D();

        //ズーム登録
        if(_cameraZoomTweener != null)
        {
            // Killing the earlier tweens keeps two size or position tweens from running against
            // each other; Kill leaves the values where they stopped.
            _cameraZoomTweener.Kill();

        }
        if (_cameraPositionTweener != null)
        {
            _cameraPositionTweener.Kill();
        }

        _cameraZoomTweener = GameManager.Ins.mainCameraObject.GetComponent<Camera>().DOOrthoSize(proc.ZoomRate, proc.ZoomDuration).SetEase(proc.ZoomEase);

        _cameraZoomTweener.Play();//ズーム開始

        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().OffsetX = proc.ZoomOffsetX;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().OffsetY = proc.ZoomOffsetY;
    }

    /// <summary>
    /// Adjusts the live follow offset only; neither component is enabled, so it has visible effect
    /// only while ProCamera2D is on.
    /// </summary>
    public void ChangeZoomOffsetY(float y)
    {
        Debug.Log("=> ChangeZoomOffsetY");

        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().OffsetY = y;
    }
    /// <summary>
    /// Only ZoomInSmoothness is changed; zoom-out smoothness keeps its earlier value.
    /// </summary>
    public void ChangeZoomDuration(float duration)
    {
        Debug.Log("=> ChangeZoomDuration");

        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInSmoothness = duration;
    }
    /// <summary>
    /// Overrides the current MaxZoomInAmount; ResetZoomRate restores the size-based value.
    /// </summary>
    public void ChangeZoomRate(float zoomrate)
    {
        Debug.Log("=> ChangeZoomRate");

        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomInAmount = zoomrate;
    }

    /// <summary>
    /// ズームレートを元に戻す
    /// </summary>
    public void ResetZoomRate(ESIZE eSIZE)
    {
        Debug.Log("=> ResetZoomRate");
        // Uses the same size mapping for MaxZoomInAmount as AddZoomCameraTarget, but leaves
        // offsets and borders alone; S, M and any other value fall back to the generic amount.
        float MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount;

        switch (eSIZE)
        {
            case ESIZE.L:
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_L;
                break;
            case ESIZE.LL:
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_LL;
                break;
            case ESIZE.XLL:
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_XLL;
                break;
            case ESIZE.LAV:
                MaxZoom = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmount_LAV;
                break;
        }
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomInAmount = MaxZoom;
    }

    /// <summary>
    /// パン用ターゲット追加
    /// </summary>
    public void AddPanCameraTarget()
    {
        Debug.Log("=> AddPanCameraTarget");

        // Pan framing: the pan-specific borders and limits are set, then both anchors are added.
        EnabledProCamera2D();
        EnabledCameraZoomToFitTargets();
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInBorder = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.ZoomInBorderPan;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomOutBorder = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.ZoomOutBorderPan;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomInAmount = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomInAmountPan;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomOutAmount = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.MaxZoomOutAmountPan;
        // パン用の場所を指定する
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().AddCameraTarget(_panCameraTargetR.transform, 1f, 1f, 0f, new Vector2(0f, 0f));
        // Targets are not cleared before these additions, so any targets already registered stay
        // in the fit.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().AddCameraTarget(_panCameraTargetL.transform, 1f, 1f, 0f, new Vector2(0f, 0f));

    }
    /// <summary>
    /// 通常ターゲット追加
    /// </summary>
    public void AddResetCameraTarget()
    {
        // Same target and zoom defaults as ReSetCamera, but the offsets and orthographic size are
        // left as they are.
        Debug.Log("=> AddResetCameraTarget");
        EnabledProCamera2D();
        EnabledCameraZoomToFitTargets();
        // 1カメラ位置指定は解除
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().DisableWhenOneTarget = false;
        // Runs after the components are enabled and before the defaults are written, so the reset
        // anchor added last is the only target.
        RemoveAllZoomCameraTarget();

        // ズーム値をリセット
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomInBorder = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultZoomInBorder;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().ZoomOutBorder = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultZoomOutBorder;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomInAmount = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultMaxZoomInAmount;
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().MaxZoomOutAmount = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleZoomVariable.DefaultMaxZoomOutAmount;

        // ズーム挙動をリセット
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().AddCameraTarget(_resetCameraObject.transform, 1, 1, 0, new Vector2(0f, 0f));
    }

    /// <summary>
    /// Leaves follow mode and eases size and local position back to the master battle values over
    /// wait seconds; neither tween is stored.
    /// </summary>
    public void CameraReset(float wait)
    {
        Debug.Log("=> CameraReset");
        DisabledProCamera2D();
        DisabledCameraZoomToFitTargets();
        GameManager.Ins.mainCameraObject.GetComponent<Camera>().DOOrthoSize(GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleCameraSize, wait);
        GameManager.Ins.mainCameraObject.transform.DOLocalMove(GameManager.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset, wait);

    }
    /// <summary>
    /// Same as the overload above, with the caller supplying the target size and local position.
    /// </summary>
    public void CameraReset(float wait,float size,Vector3 offset)
    {
        Debug.Log("=> CameraReset");
        DisabledProCamera2D();
        DisabledCameraZoomToFitTargets();
        GameManager.Ins.mainCameraObject.GetComponent<Camera>().DOOrthoSize(size, wait);
        GameManager.Ins.mainCameraObject.transform.DOLocalMove(offset, wait);

    }

    /// <summary>
    /// Immediate form of CameraReset: both values are assigned with no tween.
    /// </summary>
    public void CameraResetforce()
    {
        Debug.Log("=> CameraResetforce");
        DisabledProCamera2D();
        DisabledCameraZoomToFitTargets();

        GameManager.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleCameraSize;
        GameManager.Ins.mainCameraObject.transform.localPosition = GameManager.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset;
    }
    /// <summary>
    /// Writes the position directly; ProCamera2D's enabled state is unchanged.
    /// </summary>
    public void SetCameraLocalPosition(Vector3 vector3)
    {
        Debug.Log("=> SetCameraLocalPosition");
        GameManager.Ins.mainCameraObject.transform.localPosition = vector3;
    }
    /// <summary>
    /// Writes the orthographic size directly; neither component is disabled.
    /// </summary>
    public void SetCameraSize(float size)
    {
        Debug.Log("=> SetCameraSize");
        GameManager.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize = size;
    }
    /// <summary>
    /// Reads the current value, so while a tween runs it returns an in-between position.
    /// </summary>
    public Vector3 GetCameraLocalPosition()
    {
        Debug.Log("=> GetCameraLocalPosition");
        return GameManager.Ins.mainCameraObject.transform.localPosition ;
    }
    /// <summary>
    /// Reads the current size, which during a zoom tween is an in-between value.
    /// </summary>
    public float GetCameraSize()
    {
        Debug.Log("=> GetCameraSize");
        return GameManager.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize;
    }
    /// <summary>
    /// Manual mode: both follow components are disabled (clearing targets), then the camera snaps
    /// or tweens to c.
    /// </summary>
    public void CameraManualControl(CameraControl c)
    {
        Debug.Log("=> CameraManualControl");
        DisabledProCamera2D();
        DisabledCameraZoomToFitTargets();
        // Only an exact 0f snaps. Any other value, including a tiny one, starts tweens that are
        // kept so CameraSkip can stop them.
        if (c.DURATION == 0f)
        {
            // Only x and y come from c; z is kept from CameraPosOffset, so POS (3,4) with an
            // offset z of -10 gives local (3,4,-10).
            GameManager.Ins.mainCameraObject.transform.localPosition = new Vector3(c.POS.x, c.POS.y, GameManager.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset.z);
            GameManager.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize = c.SIZE;
        }
        else
        {
            _cameraPositionTweener = GameManager.Ins.mainCameraObject.transform.DOLocalMove(new Vector3(c.POS.x, c.POS.y, GameManager.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset.z),c.DURATION);
            _cameraPositionTweener.Play();
            // c.EASE applies to the size tween only; the position tween above keeps DOTween's
            // default ease.
            _cameraZoomTweener = GameManager.Ins.mainCameraObject.GetComponent<Camera>().DOOrthoSize(c.SIZE, c.DURATION).SetEase(c.EASE);
            _cameraZoomTweener.Play();
        }
    }
    /// <summary>
    /// Requires both tweeners to have been assigned, for example by a timed CameraManualControl,
    /// because Kill is called on them directly.
    /// </summary>
    public void CameraTweenStop()
    {
        Debug.Log("=> CameraTweenStop");
        _cameraPositionTweener.Kill();
        _cameraZoomTweener.Kill();
    }
    /// <summary>
    /// The null checks allow calls before any tween was stored. Kill leaves position and size where
    /// they were at that moment, not at the tween end values.
    /// </summary>
    public void CameraSkip()
    {
        Debug.Log("=> CameraSkip");

        if (_cameraPositionTweener != null)
        {
            _cameraPositionTweener.Kill();
        }
        if (_cameraZoomTweener != null)
        {
            _cameraZoomTweener.Kill();
        }
    }

    /// <summary>
    /// Clears targets, resets ProCamera2D with all three flags true, sets both the UI and main
    /// camera sizes from master data, then turns zoom-to-fit off.
    /// </summary>
    public void CameraInit()
    {
        
        Debug.Log("=> CameraInit");
        RemoveAllZoomCameraTarget();
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().Reset(true, true, true);
        GameManager.Ins.uiCameraObject.GetComponent<Camera>().orthographicSize = GameManager.Ins.systemVariableMaster.UICameraPrm.BattleCameraSize;
        GameManager.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize = GameManager.Ins.systemVariableMaster.MainCameraPrm.BattleCameraSize;
        // ProCamera2D's enabled flag is not touched here; only zoom-to-fit is switched off.
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = false;
        
    }

    /// <summary>
    /// Clearing targets before disabling means a later EnabledProCamera2D call starts with no
    /// targets.
    /// </summary>
    public void DisabledProCamera2D()
    {
        Debug.Log("=> DisabledProCamera2D");
        RemoveAllZoomCameraTarget();
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().enabled = false;
    }
    /// <summary>
    /// Does not add targets; callers register their own after calling this.
    /// </summary>
    void EnabledProCamera2D()
    {
        Debug.Log("=> EnabledProCamera2D");
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2D>().enabled = true;
    }
    /// <summary>
    /// Also clears every ProCamera2D target, not only zoom-related state, before turning the
    /// extension off.
    /// </summary>
    public void DisabledCameraZoomToFitTargets()
    {
        Debug.Log("=> DisabledCameraZoomToFitTargets");
        RemoveAllZoomCameraTarget();
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = false;
    }
    /// <summary>
    /// Only flips the flag; borders and limits keep whatever a previous call wrote.
    /// </summary>
    void EnabledCameraZoomToFitTargets()
    {
        Debug.Log("=> EnabledCameraZoomToFitTargets");
        GameManager.Ins.mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = true;
    }
}
