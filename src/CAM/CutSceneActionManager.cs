/*
 * Drives one character's part in a cut scene. Init looks up the scene's GameManager, caches its
 * master data, keeps the CutSceneManager it is given and stores a clone of the character data.
 * After that, the public Event_, PlaySE_ and Switch methods spawn particle prefabs around this
 * object or under the CutSceneManager's transform, play sounds through AudioManager.Ins or the
 * audioSource property, tween enemy objects, and change the global Time.timeScale. Init must run
 * before any method that touches _cutSceneManager, _gameManager or _systemVariableMaster.
 * _currentMagic, _fxSeq, _eFXTARGETCHARATYPE, _optionData and audioSource are read but not set by
 * these methods, so they must be assigned before the events that use them run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CAM
{
	/// <summary>
	/// One instance sits on each cut-scene character object; charaData is filled from C.Clone() in
	/// Init and read back by the crack, dash and pick effects.
	/// </summary>
	public class CutSceneActionManager : MonoBehaviour
	{
        #region シリアライズ宣言
 
        [SerializeField]
		private GameObject _weakEffect;
        [SerializeField]
        private GameObject _registEffect;
        [SerializeField]
        private GameObject _invalidEffect;

        [SerializeField]
        private GameObject _enemyDeathEffect;

        [SerializeField]
        private GameObject _assistEffect;

        // デバッグ用
        [SerializeField]
        private List<COMDATA.VolumeParm> _assistVolume;
        [SerializeField]
		private GameObject EnemyUnionPrefab;

        [SerializeField]
        private GameObject CriticalFX;
        [SerializeField]
        private GameObject BossFx;
        private GameObject BFx;
        [SerializeField]
        public GameObject StanbyReadFx;

        // 攻撃ヒット時にアクター側に出るエフェクトを設定するやつ
        [SerializeField]
        private GameObject _breakFxPrefab;

        /// <summary>
        /// Fields ending in Prefab hold assets to instantiate; the same name without the suffix
        /// holds the object spawned from it, as PlayGurd, TalkStart and SetBook do with their
        /// fields.
        /// </summary>
        private GameObject _breakFx;

        [SerializeField]
        private GameObject _itemUseFxPrefab;

        private GameObject _itemUseFx;


        [SerializeField]
        private GameObject _abiUseFxPrefab;

        private GameObject _abiUseFx;
        [SerializeField]
        private GameObject _abiReadyFxPrefab;

        private GameObject _abiReadyFx;
        private GameObject _gurdFxPrefab;

        /// <summary>
        /// Each PlayGurd call overwrites this with the effect it just spawned.
        /// </summary>
        private GameObject _gurdFx;

        [SerializeField]
        private GameObject _fukidashiPrefab;

        private GameObject _fukidashi;

        [SerializeField]
        public GameObject _dash_S_FxPrefab;

        [SerializeField]
        public GameObject _dash_S_FxPrefab_R;

        [SerializeField]
        public GameObject _dash_M_FxPrefab;

        [SerializeField]
        public GameObject _dash_M_FxPrefab_R;

        [SerializeField]
        public GameObject _dash_M2_FxPrefab;

        [SerializeField]
        public GameObject _dash_M2_FxPrefab_R;

        [SerializeField]
        public GameObject _dash_L_Fx_Prefab;

        [SerializeField]
        public GameObject _dash_L_Fx_Prefab_R;

        /// <summary>
        /// Public fields are serialized by Unity without the attribute; Event_CrackFX picks this
        /// one for ECRACKTYPE.S and the next one for M.
        /// </summary>
        public GameObject _crack_S_FxPrefab;

        public GameObject _Crack_M_FxPrefab;

        [SerializeField]
        private GameObject _statusUpPrefab;

        [SerializeField]
        private GameObject _statusDownPrefab;

        [SerializeField]
        private GameObject _kandenPrefab;

        [SerializeField]
        private GameObject _yakedoPrefab;

        [SerializeField]
        private GameObject _poisonPrefab;

        [SerializeField]
        private GameObject _touketsuPrefab;

        [SerializeField]
        private GameObject _debuff_Lock_ForceActionPetroFx;

        [SerializeField]
        public GameObject EnemyStandbyReadyFx;

        /// <summary>
        /// Clip played by PlayActionSE; while it is null that coroutine ends at once without sound.
        /// </summary>
        private AudioClip _actClip;

        [SerializeField]
        private AudioClip _deathSE;

        [SerializeField]
        private AudioClip _inSoulSE;

        [SerializeField]
        private AudioClip _weakSE;

        [SerializeField]
        private AudioClip _registSE;

        [SerializeField]
        private AudioClip _invaildSE;

        [SerializeField]
        private AudioClip _changeSPReloadSE;

        #region ドロップSE

        [SerializeField]
        private AudioClip _dropSE_Item;

        [SerializeField]
        private AudioClip _dropSE_Yen;

        [SerializeField]
        private AudioClip _dropSE_SF;

        #endregion ドロップSE


        [SerializeField]
        private AudioClip _breakSE;

        [SerializeField]
        private AudioClip _stepSe;

        [SerializeField]
        private AudioClip _highSpeed;

        [SerializeField]
        private AudioClip _dodgeSE;

        [SerializeField]
        private AudioClip _gurdSE;

        [SerializeField]
        private AudioClip _parrySE;

        [SerializeField]
        private AudioClip _landingSE;

        [SerializeField]
        private AudioClip _junpingSE;

        [SerializeField]
        private AudioClip _downSE;

        [SerializeField]
        private AudioClip _slipSE;

        [SerializeField]
        private AudioClip _itemUseSE;

        [SerializeField]
        private AudioClip _abiUseSE;

        [SerializeField]
        private AudioClip _criSE;

        [SerializeField]

        private AudioClip _statusDownSE;

        [SerializeField]
        private AudioClip _kandenSE;

        [SerializeField]
        private AudioClip _posisonSE;

        [SerializeField]
        private AudioClip _touketsuSE;

        [SerializeField]
        private AudioClip _yakedoSE;

        /// <summary>
        /// Loop sound started by Event_Born; the value NONE stops Event_Born from adding any
        /// AudioSource.
        /// </summary>
        [SerializeField]
        private AUDIO.ESE _cutOjbectSE;

        [SerializeField]
        private RuntimeAnimatorController _fukidasi_E;     //吹き出しアニメーションコントローラ悪

        [SerializeField]
        private RuntimeAnimatorController _fukidasi_M;     //吹き出しアニメーションコントローラ中

        [SerializeField]
        private RuntimeAnimatorController _fukidasi_N;     //吹き出しアニメーションコントローラ善

        [SerializeField]

        private GameObject _bookIconPrefab;

        [SerializeField]
        private GameObject _switchFX;

        [SerializeField]
        private GameObject _switchLight;
        #endregion シリアライズ宣言

        private GameObject _bookIcon;

        public DateTime StandByTime;

        private int DamageCount;        // ダメージエフェクトの数

        /// <summary>
        /// Event_SpecialFade reads RANGE, eFORCETARGET and MSGWITEDURATION from it and TalkStart
        /// reads MAGICTALK, so it must be assigned before either runs.
        /// </summary>
        private MAGIC.Magic _currentMagic;

        /// <summary>
        /// Index into the CutSceneManager's BCHARENEMYs list for Event_Pick and Event_Pick_Back,
        /// and the target sequence passed to SpecialFade.
        /// </summary>
        private int _fxSeq;

        private MAGIC.EFXPOS _fxPos;

        private int _actionControllCount = 0;

        private GameObject _mainEffect;         // 攻撃したキャラの攻撃エフェクト

        private GameObject _mainEffectRange;    // 攻撃したキャラの攻撃エフェクト（範囲攻撃

        private bool _onDamage = false;

        private bool _blnCancelFlgEnd = false;      // キャンセル終了フラグ
        
        public bool blnCancelFlg { get; set; }

        private Vector3 _nextTargetPOS = new Vector3();

        private float _nextTargetWidth;

        private float _nextTargetHight;

        private bool _goDashFlg = false;

        private bool _partyAttackFlg = false;

        public CHAR.CharaData charaData { get; set; }  // 生成元のキャラのデータ

        private COMDATA.ECHARATYPE _ePREVCHARATYPE;

        private int _prevSEQ = 0;                       // 攻撃エフェクト表示時用のシークエンス

        /// <summary>
        /// Used with PlayOneShot by Event_SEPlayDASH and Event_Jumping_SE. It is separate from the
        /// looping AudioSource component that Event_Born adds to this object.
        /// </summary>
        public AudioSource audioSource { get; set; }

        /// <summary>
        /// Event_Pick and Event_Pick_Back do nothing unless this is ENEMY.
        /// </summary>
        private COMDATA.ECHARATYPE _eFXTARGETCHARATYPE;

        public GameObject ShadowObject { get; set; }

        private bool _targetChangeFlg;                  //　再選択フラグ

        /// <summary>
        /// Set to true by Event_ActionFLG; nothing here sets it back to false.
        /// </summary>
        public bool ActionFlg { get; set; }             // 行動終了を通知する用

        public bool ActionFlg_DODGE { get; set; }       // 回避終了を通知する用

        private int _hitCounter;                  // あたった回数

        private int _totalDmg;                    // トータルのダメージ量

        private int _cosHit;                      // 最大ヒット数

        private bool _addWeakFlg;                 // 弱点を追加するフラグ

        private bool _addHealFlg;                 // 回復を追加するフラグ

        private bool _addDodgeFlg;                // 回避を追加するフラグ

        private bool _addGurdFlg;                 // 防御を追加するフラグ

        private bool _addBuffFlg;                 // バフを追加するフラグ

        private bool _addDebuffFlg;               // デバフを追加するフラグ

        private bool _addFinishFlg;               // フィニッシュを追加するフラグ

        private bool _addBurstFlg;                // バースト反応を追加するフラグ

        private bool _addCriticalFlg;             // クリティカルを追加するフラグ

        public COMDATA.CoSEQ ActionCoSEQ { get; set; } = new COMDATA.CoSEQ();       // 放つ技によって、起動するアニメーションのシークエンス番号と攻撃タイミング格納用

        public COMDATA.CoSEQ AssistActionCoSEQ { get; set; }        // 放つ技によって、起動するアニメーションのシークエンス番号と攻撃タイミング格納用(アシスト

        public bool BackFlg { get; set; } = true;                   // 戻っていく必要があるかどうか

        private bool _cutSceneFLG = false;

        private bool _blnOnDamageCancelFlg = false;

        private bool _doAssistFlg { get; set; }                     // アシスト実行可能フラグ

        private bool _assistWaitFlg { get; set; }                   // アシスト準備可能フラグ　ばらばらの考えをひとつにするためだけのフラグ・・・これはスマートじゃねぇぜ

        private int _assistSeq { get; set; }                        // サブ攻撃番号

        private MAGIC.MagicMaster _magicMaster;

        private SYS.SystemVariableMaster _systemVariableMaster;

        private SYS.BattleActionManagerVariable _CutSceneActionManagerVariable;

        private GameManager _gameManager;

        private CutSceneManager _cutSceneManager;

        private BattleCameraManager _cameraManager;

        private BU.BuffDebuffMaster _buffDebuffMaster;

        private bool _guardMagicSuccessFlg;

        private GameObject _guardMagicGameObject;

        public bool DEATHFLG { get; set; }

        /// <summary>
        /// TalkStart reads BattleFukidasiFlg and Event_Jumping_SE reads SeVolume from it.
        /// </summary>
        private OptionData _optionData { get; set; }

		#region switch初期化

		/// <summary>
		/// Must run before the event methods. It finds the object named GameManager, caches that
		/// object's magic, buff/debuff and system-variable masters, keeps the passed
		/// CutSceneManager and stores a clone of C as charaData. If no active object named
		/// GameManager exists, Find returns null and the GetComponent call on it throws.
		/// </summary>
		public void Init(CutSceneManager cutSceneManager,CHAR.CharaData C)
		{
			
			_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
			_magicMaster = _gameManager.magicMaster;
			_buffDebuffMaster = _gameManager.buffDebuffMaster;
			_cutSceneManager = cutSceneManager;
			charaData = C.Clone();
			_systemVariableMaster = _gameManager.systemVariableMaster;
            // Takes the battle-screen character settings from the system variable master, so cut
            // scenes use the same BattleActionManagerVariable values as battle.
            _CutSceneActionManagerVariable = _systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable;
		}

		#endregion switch初期化

		#region SE関係

		public void Event_Effect()
		{
		}

		public void Event_Effect_Sub()
		{
		}

		#endregion SE関係

		/// <summary>
		/// Needs a Trail2D.SpriteTrail on this same GameObject; Event_STOPTRAIL turns it off again.
		/// </summary>
		public void Event_STARTTRAIL()
        {
            this.gameObject.GetComponent<Trail2D.SpriteTrail>().enabled = true;
        }

        public void Event_STOPTRAIL()
        {
            this.gameObject.GetComponent<Trail2D.SpriteTrail>().enabled = false;
        }

        public void Event_SEPlayDASH()
        {
            // Plays the dash clip once on audioSource, using the volume GameManager.GetVolume
            // returns for 0.5f.
            audioSource.PlayOneShot(_highSpeed, _gameManager.GetComponent<GameManager>().GetVolume(0.5f));
        }

        public void Event_GURD()
        {
            // Runs PlayGurd as a coroutine on this component, so the guard effect appears one
            // frame after this call.
            StartCoroutine(PlayGurd());
        }

        public void Event_TimeSlow_ALT()
        {
            // Time.timeScale is global, so 0.2 slows the whole game to a fifth of normal speed
            // until Event_TimeNormal or CoHitStop sets it back to 1.
            Time.timeScale = 0.2f;
        }

        public void Event_TimeSlow()
        {
            // Slows the whole game to a tenth of normal speed; this stays in place until something
            // sets the scale back.
            Time.timeScale = 0.1f;
        }

        public void Event_TimeNormal()
        {
            // Restores normal speed after either slow-motion event.
            Time.timeScale = 1f;
        }

        public void Event_NomalFade()
        {
            // The CutSceneManager's NomalFade coroutine is started on this component with 0.7f, so
            // disabling or destroying this object stops it partway.
            StartCoroutine(_cutSceneManager.NomalFade(0.7f));
        }

        public void Event_SpecialFade()
        {
            // Both flags are set only for ranged magic. Example: RANGE true with FORCEENEMYTARGET
            // gives bAttackedFlg false and bOvallFlg true; with FORCEPARTYTARGET it gives the
            // reverse; a non-ranged magic leaves both false whatever its force target.
            bool bAttackedFlg = false;
            bool bOvallFlg = false;     //　全体攻撃か

            if (_currentMagic.RANGE)
            {
                switch (_currentMagic.eFORCETARGET)
                {
                    case MAGIC.EFORCETARGET.FORCEPARTYTARGET:
                        bAttackedFlg = true;
                        break;
                    case MAGIC.EFORCETARGET.FORCEENEMYTARGET:
                        bOvallFlg = true;
                        break;
                }
            }

            // The magic's MSGWITEDURATION is passed straight through as SpecialFade's wait
            // argument.
            float wait = _currentMagic.MSGWITEDURATION;

            // GetComponent here returns this same component, so the first argument is simply this
            // character's charaData.SEQ.
            StartCoroutine(_cutSceneManager.SpecialFade(this.gameObject.GetComponent<CutSceneActionManager>().charaData.SEQ, _fxSeq, bAttackedFlg, bOvallFlg, wait, _currentMagic.eFORCETARGET));
        }

        /// <summary>
        /// Hit stop. It waits 0.1 s, then runs at a tenth of speed for wait seconds, then returns
        /// to 1. WaitForSeconds counts scaled time, so the default 0.05 lasts about 0.5 s of real
        /// time.
        /// </summary>
        public IEnumerator CoHitStop(float wait = 0.05f)
        {
            yield return new WaitForSeconds(0.1f);
            Time.timeScale = 0.1f;
            yield return new WaitForSeconds(wait);
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Pulls the targeted enemy to 120 units left of this character's local x, at the same y,
        /// over 0.4 s. Example: with this object at local x 300, the enemy tweens to x 180.
        /// </summary>
        public void Event_Pick()
        {
            if (_eFXTARGETCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                // Unity's overloaded null check also skips an enemy slot whose object has been
                // destroyed.
                if (_cutSceneManager.BCHARENEMYs[_fxSeq] != null)
                {
                    _cutSceneManager.BCHARENEMYs[_fxSeq].transform.DOLocalMove(new Vector3(this.gameObject.transform.localPosition.x - 120, this.gameObject.transform.localPosition.y), 0.4f).SetEase(Ease.OutSine);
                }
            }
        }

        /// <summary>
        /// Moves the enemy back to the Pos stored in its own component's charaData over 0.35 s.
        /// This undoes Event_Pick, so it must come after it.
        /// </summary>
        public void Event_Pick_Back()
        {
            if (_eFXTARGETCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                if (_cutSceneManager.BCHARENEMYs[_fxSeq] != null)
                {
                    _cutSceneManager.BCHARENEMYs[_fxSeq].transform.DOLocalMove(new Vector3(_cutSceneManager.BCHARENEMYs[_fxSeq].GetComponent<CutSceneActionManager>().charaData.Pos.x, _cutSceneManager.BCHARENEMYs[_fxSeq].GetComponent<CutSceneActionManager>().charaData.Pos.y), 0.35f).SetEase(Ease.OutCirc);
                }
            }
        }

        /// <summary>
        /// Waits one frame, then spawns guard particles as a child at local (-50, 0) and plays
        /// _gurdSE at 1f when one is assigned. SetParent with false keeps the prefab's local
        /// transform values until the position line overwrites them.
        /// </summary>
        public IEnumerator PlayGurd()
        {
            yield return null;

            _gurdFx = Instantiate(_gurdFxPrefab);
            _gurdFx.transform.SetParent(this.GetComponent<Transform>(), false);
            _gurdFx.transform.localPosition = new Vector3(-50, 0);
            _gurdFx.GetComponent<ParticleSystem>().Play();

            if (_gurdSE != null)
            {
                AudioManager.Ins.PlaySE(_gurdSE, 1f);
            }
        }

        /// <summary>
        /// Plays _actClip through AudioManager with -0.1f as the second argument for ranged actions
        /// and 1f otherwise, then yields one frame.
        /// </summary>
        public IEnumerator PlayActionSE(bool range = false)
        {
            if(_actClip == null)
            {
                yield break;
            }
            if (range)
            {
                AudioManager.Ins.PlaySE(_actClip, -0.1f);
            }
            else
            {
                AudioManager.Ins.PlaySE(_actClip, 1f);
            }

            yield return null;
        }

		#region 移動演出関係

		/// <summary>
		/// Overload with no parameters. It spawns the small dash effect under the CutSceneManager,
		/// 40 units above this object, and does not call Play itself.
		/// </summary>
		public void Event_DashFX()
        {
            GameObject dashfx = Instantiate(_dash_S_FxPrefab);
            dashfx.transform.SetParent(_cutSceneManager.transform, false);
            dashfx.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 40);
        }

        /// <summary>
        /// Chooses the prefab by type and facing. With turn true it uses the _R variant placed 5
        /// units left of this object; otherwise the plain one 20 units right; adj_x and adj_y are
        /// added in both cases. Example: at local x 100 with adj_x 10, turn gives x 105 and no turn
        /// gives x 130.
        /// </summary>
        public void Event_DashFX(bool turn = false, COMDATA.EDASHTYPE type = COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE eCHARATYPE = COMDATA.ECHARATYPE.PLAYER, float adj_x = 0f, float adj_y = 0f)
        {
            GameObject dashfx = null;

            if (turn)
            {
                // The switch is entered when at least one reversed prefab is assigned; the case
                // for type then decides which one is instantiated.
                if (_dash_S_FxPrefab_R != null || _dash_M_FxPrefab_R != null || _dash_L_Fx_Prefab_R != null || _dash_M2_FxPrefab_R != null)
                {
                    switch (type)
                    {
                        case COMDATA.EDASHTYPE.S:
                            dashfx = Instantiate(_dash_S_FxPrefab_R);
                            break;

                        case COMDATA.EDASHTYPE.M:
                            dashfx = Instantiate(_dash_M_FxPrefab_R);
                            break;


                        case COMDATA.EDASHTYPE.L:
                            dashfx = Instantiate(_dash_L_Fx_Prefab_R);
                            break;

                        case COMDATA.EDASHTYPE.M2:
                            dashfx = Instantiate(_dash_M2_FxPrefab_R);
                            break;
                    }
                }

                dashfx.transform.SetParent(_cutSceneManager.transform, false);
                dashfx.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x - 5 + adj_x, this.gameObject.transform.localPosition.y + adj_y);
            }
            else
            {
                switch (type)
                {
                    case COMDATA.EDASHTYPE.S:
                        dashfx = Instantiate(_dash_S_FxPrefab);
                        break;


                    case COMDATA.EDASHTYPE.M:
                        dashfx = Instantiate(_dash_M_FxPrefab);
                        break;


                    case COMDATA.EDASHTYPE.L:
                        dashfx = Instantiate(_dash_L_Fx_Prefab);
                        break;

                    case COMDATA.EDASHTYPE.M2:
                        dashfx = Instantiate(_dash_M2_FxPrefab);
                        break;
                }

                dashfx.transform.SetParent(_cutSceneManager.transform, false);
                dashfx.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x + 20 + adj_x, this.gameObject.transform.localPosition.y + adj_y);
            }

            // For enemies the position set above is replaced. x moves left by a third of this
            // object's width, and y drops by height divided by enemyData.ShadowWinth, then rises
            // by 65 plus adj_y; adj_x is not applied here. Example: size 300x240, ShadowWinth 4,
            // at (500, 0) with no adjustment gives (400, 5).
            if (eCHARATYPE == COMDATA.ECHARATYPE.ENEMY) //　敵だったら影の下から出すぜ
            {
                dashfx.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x - (this.gameObject.GetComponent<RectTransform>().sizeDelta.x / 3), this.gameObject.transform.localPosition.y - (this.gameObject.GetComponent<RectTransform>().sizeDelta.y / charaData.enemyData.ShadowWinth) + 65 + adj_y);
            }
            dashfx.GetComponent<ParticleSystem>().Play();
        }

		/// <summary>
		/// When a jump clip is assigned, plays it on audioSource at the option SE volume, then the
		/// coroutine ends.
		/// </summary>
		public IEnumerator Event_Jumping_SE()
        {
            if (_junpingSE != null)
            {
                audioSource.PlayOneShot(_junpingSE, _optionData.SeVolume);
            }

            yield return null;
        }

        /// <summary>
        /// Produces two jump sounds, _junpingSE on audioSource and JUMPING_A through AudioManager.
        /// It also spawns the small dash effect 30 right of and 40 above this object.
        /// </summary>
        public void Event_Jump()
        {
            StartCoroutine(Event_Jumping_SE());

            GameObject jumpdfx = Instantiate(_dash_S_FxPrefab);
            jumpdfx.transform.SetParent(_cutSceneManager.gameObject.transform, false);
            jumpdfx.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x + 30, this.gameObject.transform.localPosition.y + 40);
            jumpdfx.GetComponent<ParticleSystem>().Play();
            AudioManager.Ins.PlaySE(AUDIO.ESE.JUMPING_A);
        }

        public void Event_Landing()
        {
            // The landing dust reuses the medium dash prefab, placed 40 above this object, and
            // LANDING_A plays with it.
            GameObject Landingfx = Instantiate(_dash_M_FxPrefab);
            Landingfx.transform.SetParent(_cutSceneManager.gameObject.transform, false);
            Landingfx.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 40);
            Landingfx.GetComponent<ParticleSystem>().Play();
            AudioManager.Ins.PlaySE(AUDIO.ESE.LANDING_A);
        }
        #endregion 移動演出関係

        public void Event_NextAction()
        {

        }

        /// <summary>
        /// A call with no argument binds to the public parameterless overload, not this one,
        /// because C# prefers the candidate that needs no default value filled in.
        /// </summary>
        private void Event_NextAction(bool canassistflg = true)
        {
        }

        /// <summary>
        /// Each call adds an AudioSource component to this object. The lines after it set that
        /// source, found through GetComponent, to loop the _cutOjbectSE clip at AudioManager's SE
        /// volume; Event_Fade stops it.
        /// </summary>
        public void Event_Born()
        {
            if (_cutOjbectSE != AUDIO.ESE.NONE)
            {
                this.gameObject.AddComponent<AudioSource>();
                this.gameObject.GetComponent<AudioSource>().clip = AudioManager.Ins.GetSE(_cutOjbectSE);
                this.gameObject.GetComponent<AudioSource>().loop = true;
                this.gameObject.GetComponent<AudioSource>().volume = AudioManager.Ins.GetSEVoluem();
                this.gameObject.GetComponent<AudioSource>().Play();
            }
        }

        public void Event_Ready()
        {
        }

        public void Event_Stop()
        {
        }

        public void Event_Fade()
        {
            // Does nothing when this object has no AudioSource, for example when Event_Born
            // skipped a NONE sound.
            if (this.gameObject.GetComponent<AudioSource>() != null)
            {
                this.gameObject.GetComponent<AudioSource>().Stop();
            }
        }

        /// <summary>
        /// Spawns Effect as a child at local (0, 0) and plays its ParticleSystem; a null prefab
        /// returns before anything is created.
        /// </summary>
        private void ActionPanelEffect(GameObject Effect)
        {
            if (Effect == null)
            {
                return;
            }

            GameObject obj = Instantiate(Effect);
            obj.transform.SetParent(this.gameObject.transform, false);
            obj.transform.localPosition = new Vector3(0, 0);
            obj.GetComponent<ParticleSystem>().Play();
        }
        /// <summary>
        /// Only the S and M crack types create anything; NO and any other value return before
        /// instantiation. Placement depends on this character's own charaData.eCHARATYPE.
        /// </summary>
        public void Event_CrackFX(COMDATA.ECHARATYPE eCHARATYPE = COMDATA.ECHARATYPE.ENEMY , MAGIC.ECRACKTYPE clacktype = MAGIC.ECRACKTYPE.NO)
        {
            GameObject crackfx = null;
            switch (clacktype)
            {
                case MAGIC.ECRACKTYPE.S:

                    crackfx = Instantiate(_crack_S_FxPrefab);

                    break;

                case MAGIC.ECRACKTYPE.M:

                    crackfx = Instantiate(_Crack_M_FxPrefab);
                    break;

                default:
                    return;
            }
            crackfx.transform.SetParent(_cutSceneManager.transform, false);
 
            //　敵だったら影の下から出すぜ
            if (this.charaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                // Enemies use their stored charaData.Pos x, lowered by height divided by
                // ShadowWinth. Example: Pos (400, 100), height 240, ShadowWinth 4 gives (400, 40).
                // Other characters are placed 70 below their current local position.
                crackfx.transform.localPosition = new Vector3(this.gameObject.GetComponent<CutSceneActionManager>().charaData.Pos.x, this.gameObject.GetComponent<CutSceneActionManager>().charaData.Pos.y - (this.gameObject.GetComponent<RectTransform>().sizeDelta.y / this.gameObject.GetComponent<CutSceneActionManager>().charaData.enemyData.ShadowWinth));
            }
            else
            {
                crackfx.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y - 70);
            }

            crackfx.GetComponent<ParticleSystem>().Play();
        }

        public void Event_ActionFLG()
        {
            ActionFlg = true;
        }

        public void AwakeCut()
        {
            _cutSceneFLG = true;
        }

        /// <summary>
        /// Shows a speech bubble only when the system master and the player's options both allow it
        /// and the current magic has at least one talk entry.
        /// </summary>
        public void TalkStart()
        {
            if (!_systemVariableMaster.ScreenBattle.Fukidashi.BattleFukidasiFlg)
            {
                Debug.Log("システムマスタで吹き出し無効化中");
                return;
            }

            if (!_optionData.BattleFukidasiFlg)
            {
                Debug.Log("オプションで吹き出し無効化中");
                return;
            }

            if (_currentMagic.MAGICTALK.Count == 0)
            {
                return;
            }

            _fukidashi = Instantiate(_fukidashiPrefab);
            //////以下子要素にする
            _fukidashi.transform.SetParent(this.gameObject.transform, false);

            // The random index selects one of the magic's talk lines, so repeated casts can show
            // different lines.
            int rand = FTDRandom.Range(0, _currentMagic.MAGICTALK.Count);

            COMDATA.TalkPrm talkprm = _currentMagic.MAGICTALK[rand];

            _fukidashi.GetComponent<FukidashiManager>().TalkStart(talkprm);

            // The position is set while the bubble is still a child of this object, so it is 50 up
            // plus FukidashiPos relative to the character. The SetParent(..., true) after it keeps
            // that world position while moving the bubble under the CutSceneManager, so the bubble
            // stays put instead of following this character.
            _fukidashi.transform.localPosition = new Vector3(0 + _systemVariableMaster.ScreenBattle.Fukidashi.FukidashiPos.x, 50 + _systemVariableMaster.ScreenBattle.Fukidashi.FukidashiPos.y
                , 0 + _systemVariableMaster.ScreenBattle.Fukidashi.FukidashiPos.z);

            _fukidashi.transform.SetParent(_cutSceneManager.gameObject.transform, true);
        }

        [SerializeField]
        private GameObject RedEyeFxPrefab;

        private GameObject RedEyeFx;

        public string PrevTrigger;

        /// <summary>
        /// Destroys the previous red-eye effect first, then, only when flg is true, spawns a new
        /// one at pos. SetParent without a second argument keeps world position, so the
        /// localPosition line afterwards is what places it.
        /// </summary>
        public void PlayRedEye(bool flg, Vector3 pos)
        {
            Destroy(RedEyeFx);
            if (flg)
            {
                RedEyeFx = Instantiate(RedEyeFxPrefab);
                RedEyeFx.transform.SetParent(this.gameObject.transform);
                RedEyeFx.transform.localPosition = pos;
                RedEyeFx.GetComponent<ParticleSystem>().Play();
            }
        }      

        /// <summary>
        /// true replaces any existing book icon with a fresh one 50 above this object; false only
        /// removes the current icon.
        /// </summary>
        public void SetBook(bool flg)
        {
            if (flg)
            {
                Destroy(_bookIcon);
                _bookIcon = Instantiate(_bookIconPrefab);
                _bookIcon.transform.SetParent(this.gameObject.transform);
                _bookIcon.transform.localPosition = new Vector3(0, 50);
            }
            else
            {
                Destroy(_bookIcon);
            }
        }

        private float _exORMag = 1f;

        /// <summary>
        /// Toggles the _switchFX object and does nothing when the field is unset. With no argument
        /// it hides the object; SwitchLight works the same way for _switchLight.
        /// </summary>
        public void SwitchFX(bool flg = false)
        {
            if (_switchFX != null)
            {
                _switchFX.SetActive(flg);
            }
        }

        public void SwitchLight(bool flg = false)
        {
            if (_switchLight != null)
            {
                _switchLight.SetActive(flg);
            }
        }

        #region SE処理
        /// <summary>
        /// Each PlaySE_ method plays one fixed AudioManager sound id with no volume argument, so a
        /// caller can trigger any of them by method name alone.
        /// </summary>
        public void PlaySE_Landing()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_landing);
        }
        public void PlaySE_Step()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_step);
        }

        public void PlaySE_Back()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_back);
        }

        public void PlaySE_HeavyLanding()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_boss_landing);
        }

        public void PlaySE_Metal()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_body_metal);
        }

        public void PlaySE_hit_S()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_hit_s);
        }

        public void PlaySE_hit_M()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_hit_m);
        }

        public void PlaySE_hit_L()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_hit_l);
        }

        public void PlaySE_Hard()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_body_hard);
        }

        public void PlaySE_Twinkl()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_twinkl);
        }

        public void PlaySE_Dash()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_dash);
        }

        public void PlaySE_ZoomIn()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_adv_zoomin);
        }

        public void PlaySE_ZoomOut()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_adv_zoomout);
        }

        public void PlaySE_ChargeFire_M()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_charge_fire_m);
        }

        public void PlaySE_ChargeIce_M()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_charge_ice_m);
        }

        public void PlaySE_Explosion_S()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_explosion_s);
        }

        public void PlaySE_Explosion_M()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_explosion_m);
        }

        public void PlaySE_Explosion_L()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_explosion_l);
        }

        public void PlaySE_Thunder_L()
        {
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_thunder_l);
        }

        #endregion
        public RectTransform rect { get; set; }

        public GameObject BCUIStatus { get; set; }

        public GameObject BUIHitCounter { get; set; }

        public float cY { get; set; }

        public Vector3 battlePOS { get; set; }

        public Vector3 targetPOS { get; set; }


    }
}
