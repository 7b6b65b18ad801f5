/*
 * Builds and runs the ability matrix screen for one character's current lacryma. Init destroys any
 * earlier icons, spawns one icon per matrix cell plus extra icons for event skills, and marks each
 * icon locked, opened or earned from the owned ability ids. In edit and sale modes UpdateOpen
 * wires hold-to-buy gauges on opened cells and opens locked cells next to earned ones, using
 * IsLink on a grid of ids 1 to 25 with five per row; in view modes only selection is wired. Touch
 * records the selected icon, fills a description board and sets the rest screen's shortcut
 * buttons. TouchCommitAll checks the LIFE lacryma balance and calls GetAbility, which saves the
 * ability, charges the cost, applies stat gains, reruns UpdateOpen and, in sale mode, closes the
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using CALBETEC.UI;
using UnityEngine.UI;
using EventTrigger = UnityEngine.EventSystems.EventTrigger;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniRx;
using System.Linq;
using Cysharp.Threading.Tasks;
using System.Threading;
using Common;

public class AbilityMatrixManager : MonoBehaviour {
	GameManager _gameManager;
	SaveData _savedata;
	UtilityManager _utilityManager;
	CHAR.CharaData _charaData;
	MemoryLacryma _memoryLacryma;
	SYS.SystemVariableMaster _systemVariable;
	RestManager.EVIEW_MODE _viewMode;
	/// <summary>
	/// Defaults to null and is only set by Init; Touch, GetAbility and SaleAutoClose all call
	/// GetComponent on it.
	/// </summary>
	GameObject _restManager;//別スクリプト参照用

	/// <summary>
	/// Holds both the grid icons and the event skill icons; every loop over it sees both kinds, and
	/// the event ones are told apart only by MatrixID 26.
	/// </summary>
	List<GameObject> _abiIcons = new List<GameObject>();
	GameObject _descriptionFukidashi;
	GameObject _selectIcon;
	/// <summary>
	/// Gauge subscriptions made in UpdateOpen; each UpdateOpen disposes all of them before it
	/// subscribes again.
	/// </summary>
	List<IDisposable> _disposables = new List<IDisposable>();

	[SerializeField] GameObject _abilityIconPrefab;
	[SerializeField] GameObject _content;
	[SerializeField] GameObject _descriptionFukidashiPrefab;
	[SerializeField] GameObject _descriptionBoardPrefab;
	[SerializeField] GameObject _selectIconPrefab;
	[SerializeField] GameObject _addContent;
	[SerializeField] GameObject _addContentText;
	[SerializeField] GameObject _addContentPanel;
	/// <summary>
	/// Set by Touch; TouchCommitAll and every hold action buy this icon, not the icon being held.
	/// </summary>
	public GameObject SelectedAbility { get; set; }
	
	Tweener _selectIconTweener;


	/// <summary>
	/// GameManager is found by object name, so it must exist in the scene before this Awake. The
	/// event skill panel starts hidden until Init finds an event skill.
	/// </summary>
	private void Awake() {
		_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		_savedata = _gameManager.GetSaveData();
		_utilityManager = GameObject.Find("GameManager").GetComponent<UtilityManager>();
        _systemVariable = _gameManager.systemVariableMaster;
        _addContentPanel.SetActive(false);
	}	

	public List<GameObject> GetIcons() {
		return _abiIcons;
	}

	/// <summary>
	/// Can be called again; it rebuilds all icons each time. sale is stored on every icon and
	/// multiplies its cost wherever the cost is computed.
	/// </summary>
	public void Init(CHAR.CharaData chara, GameObject restmanager = null , RestManager.EVIEW_MODE eVIEW_MODE = RestManager.EVIEW_MODE.NONE , float sale = 1.0f ) {
		_viewMode = eVIEW_MODE;
		_restManager = restmanager;
		_charaData = chara;
		_memoryLacryma = _charaData.PlayerData.currentLacryma;

		//削除
		_abiIcons.ForEach((ai)=>{
			Destroy(ai);
		});
		_abiIcons.Clear();

		//表示
		_memoryLacryma.AbilityMatrices.ForEach(ax => {
			var icon = Instantiate(_abilityIconPrefab);
			_abiIcons.Add(icon);
			icon.transform.SetParent(_content.transform);
			icon.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
			ABILITYICON.AbilityIconViewData data = new ABILITYICON.AbilityIconViewData();
			// List.Find gives null when the master has no entry with this ID, and later code reads
			// AbilityData fields directly.
			data.AbilityData = _gameManager.abilityMaster.ABILITIES.Find(abi => abi.ID == ax.ID);
			data.MatrixID = ax.MATRIX_ID;
			data.eVIEW_MODE = eVIEW_MODE;
			data.Sale = sale;
			icon.GetComponent<ABILITYICON.AbilityIconManager>().Init(data);

			//turn制限
			int num = _memoryLacryma.AbilityIds.Count(ai => ai == ax.ID);
			if (num == 0) {
				//中心は開ける
				if(ax.MATRIX_ID == 13 && (_viewMode == RestManager.EVIEW_MODE.EDITMODE || _viewMode == RestManager.EVIEW_MODE.SALEMODE)) {
					icon.GetComponent<ABILITYICON.AbilityIconManager>().OpendView(true);
				} else {
					icon.GetComponent<ABILITYICON.AbilityIconManager>().LockedView();
				}
			} else {
				icon.GetComponent<ABILITYICON.AbilityIconManager>().EarnedView(true);
				if(_charaData.PlayerData.currentLacryma.bookCover.EABILITIDs != null && _charaData.PlayerData.currentLacryma.bookCover.EABILITIDs.Count(e => e == icon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.ID) > 0){
					//ブックカバー装備済み
					icon.GetComponent<ABILITYICON.AbilityIconManager>().SetStar(false);
				}
			}
		});

		//イベントスキルを表示
		if( UtilityManager.Ins.CheckEventSkill(_charaData) ){

			//イベントスキル目印
			_addContentText.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ADDITIONAL_SKILL);
			_addContentPanel.SetActive(true);

			//所持しているリストから、eventskillかチェック
			foreach (ABILITY.EABILITID id in _charaData.PlayerData.currentLacryma.AbilityIds)
			{
				ABILITY.Ability aa = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(AB => AB.ID == id);
				if(aa != null && aa.EVENT_SKILL)
				{
					GameObject icon = Instantiate(_abilityIconPrefab);
					_abiIcons.Add(icon);

					// Event icons get their select and pointer listeners here in every mode, while
					// grid icons get theirs only in SetTouch or UpdateOpen.
					icon.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => Touch(icon));
					UtilityManager.Ins.AddEventListenerOnPointerEX(icon, _ => OnTouch(icon));

					icon.transform.SetParent(_addContent.transform);
					icon.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);

					ABILITYICON.AbilityIconViewData data = new ABILITYICON.AbilityIconViewData();
					data.AbilityData = _gameManager.abilityMaster.ABILITIES.Find(abi => abi.ID == aa.ID);
					// 26 is outside the 1 to 25 grid, so IsLink never links it and UpdateOpen
					// skips it.
					data.MatrixID = 26; //イベントアビリティは26
					data.eVIEW_MODE = eVIEW_MODE;
					data.Sale = sale;

					//新規フラグ
					if(_savedata.tmpQuestData.NewAbiliids.Count(a => a == id) > 0){
						data.NewFlg = true;
					}

					icon.GetComponent<ABILITYICON.AbilityIconManager>().Init(data);
					icon.GetComponent<ABILITYICON.AbilityIconManager>().EarnedView(true);
				}
			}
			//イベントスキルの新規フラグクリア
			_savedata.tmpQuestData.NewAbiliids.Clear();

		}else{//伏せる
			//イベント情報
			_addContentPanel.SetActive(false);
		}

		//表示状況
		switch (_viewMode) {
		// Edit and sale modes get purchase wiring, view and selected modes get only selection, and
		// NONE leaves the grid icons without listeners.
		case RestManager.EVIEW_MODE.EDITMODE:
		case RestManager.EVIEW_MODE.SALEMODE:
			UpdateOpen();
			break;
		case RestManager.EVIEW_MODE.VIEWMODE:
		case RestManager.EVIEW_MODE.SELECTED_MODE:
			SetTouch();
			break;
		default:
			break;
		}
	}

	//タッチイベント
	void SetTouch() {
		// A select on the CustomButton shows the description through Touch; a pointer event goes
		// to OnTouch, which selects the Button.
		_abiIcons.ForEach(abiicon => {
			abiicon.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(()=>Touch(abiicon));
			UtilityManager.Ins.AddEventListenerOnPointerEX(abiicon, _ => OnTouch(abiicon));
		});
	}

	

	//開けるか確認して更新する
	void UpdateOpen(bool flgfx = false , int newlacrimacount = -1) {
		//ロングプレスのリセット
		_disposables.ForEach(d => d.Dispose());

		// Passing -1 for newlacrimacount skips the shortage check; GetAbility passes the LIFE
		// count after buying, and cells whose floored cost is above it get SetShortage. Event
		// icons with MatrixID 26 are left untouched.
		_abiIcons.ForEach(abiicon => {
			abiicon.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().GetProgressImage().fillAmount = 0;

			//常時追加スキルはつかなくなる
			if(abiicon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.MatrixID == 26) {
				//何もしない
			}else {
				// Example: COST 15, amulet value 0, sale 0.5 gives 7.5, and every check floors it,
				// so 7 LIFE is enough.
				float cost = (abiicon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.COST + UtilityManager.Ins.GetAmuletSkill_CostDownValue())* abiicon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Sale;
				//開いた状態ならすぐ取得できる
				if (abiicon.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Status == ABILITYICON.EABILITYICONSTATUS.OPEND) {
					//Imageの接続とイベントトリガーの接続と共有
					CALBETEC.UI.ButtonIndicatorControllerCustomClick bc = abiicon.GetComponent<ButtonIndicatorControllerCustomClick>();
					// Only opened cells get a hold action and a gauge; holding calls
					// TouchCommitAll, which works on SelectedAbility.
					bc.Init(abiicon);
					//タッチの判定
					if (_savedata.lacrimaDatas.Find(lc => lc.eLACRIMAID == LA.ELACRIMAID.LIFE).Number < Mathf.Floor(cost)) {
						bc.RegisterHoldAction(() => TouchCommitAll());
					} else {
						bc.RegisterHoldAction(() => TouchCommitAll());
					}
					//ゲージ
					bc.elapsed.Subscribe(x => {//0からholdTime
						var hold = abiicon.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().GetProgressImage();
						hold.fillAmount = x / bc.holdTime;
						// 頑張るときのズシーンっていうバイブレーションを表示する
						if (hold.fillAmount != 1)
						{
							VibrationManager.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString(),new CancellationToken());
						}
						//ゲージがなくなると完了
						if (hold.fillAmount == 1) {
							// 取得しきったら終了
							VibrationManager.Ins.StopVibration();
							DOTweenModuleUI.DOFade(hold, 0, 0.2f).SetEase(Ease.OutCirc);
						}
					}).AddTo(_disposables);
				} else {//追加した状態でなければ解除
					// Locked and earned grid cells get a null hold action, so holding them buys
					// nothing.
					abiicon.GetComponent<ButtonIndicatorControllerCustomClick>().RegisterHoldAction(null);//解除
				}

				//解放しているアイコンの周りを開くかチェック
				if (abiicon.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Status == ABILITYICON.EABILITYICONSTATUS.EARNED) {
					// Each earned cell scans every other grid icon; any IsLink result other than
					// the enum's zero value counts as an up, down, left or right neighbour.
					_abiIcons.ForEach(other => {
						//オープンか未開放
						if (other.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.MatrixID != 26) {

							if (IsLink(abiicon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.MatrixID, other.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.MatrixID) != 0) {
								//上下左右でマトリックスをチェックしている
								if (other.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Status == ABILITYICON.EABILITYICONSTATUS.LOCKED) {
									//開くエフェクトつける
									//エフェクトをつける
									if (flgfx) {
										// flgfx is true only when GetAbility calls this, so the
										// opening effect plays only for cells opened by a fresh
										// purchase.
										other.GetComponent<ABILITYICON.AbilityIconManager>().OpendFX();
									}
									//UIを開く
									bool sale = false;
									switch (_viewMode) {
										case RestManager.EVIEW_MODE.EDITMODE:
										case RestManager.EVIEW_MODE.SALEMODE:
											sale = true;
											break;
									}
									other.GetComponent<ABILITYICON.AbilityIconManager>().OpendView(sale);//セール割引で開けるかどうかを変更
									//開けたので何かの変化を行う
									//Imageの接続とイベントトリガーの接続と共有
									CALBETEC.UI.ButtonIndicatorControllerCustomClick bc = other.GetComponent<ButtonIndicatorControllerCustomClick>();
									// The newly opened neighbour is wired here because the outer
									// loop may already have passed it while it was still locked.
									bc.Init(other);
									//タッチの判定
									if (_savedata.lacrimaDatas.Find(lc => lc.eLACRIMAID == LA.ELACRIMAID.LIFE).Number < Mathf.Floor(cost)) {
										bc.RegisterHoldAction(() => TouchCommitAll());
									} else {
										bc.RegisterHoldAction(() => TouchCommitAll());
									}
									//ゲージ
									bc.elapsed.Subscribe(x => {//0からholdTime
										var hold = other.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().GetProgressImage();
										hold.fillAmount = x / bc.holdTime;
										// 頑張るときのズシーンっていうバイブレーションを表示する
										if (hold.fillAmount != 1)
										{
											VibrationManager.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString(),new CancellationToken());
										}
										//ゲージがなくなると完了
										if (hold.fillAmount == 1) {
											// 取得しきったら終了
											VibrationManager.Ins.StopVibration();
											DOTweenModuleUI.DOFade(hold, 0, 0.2f).SetEase(Ease.OutCirc);
										}
									}).AddTo(_disposables);
									//ゲージの終了アクション
									other.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => Touch(other));
									UtilityManager.Ins.AddEventListenerOnPointerEX(other, _ => OnTouch(other));
								}
							}
							// Runs on every non-event icon once for each earned cell scanned,
							// whether or not it is a neighbour.
							other.GetComponent<ABILITYICON.AbilityIconManager>().ResetShiny();
						}
					});
				}


				//条件により更新
				if (newlacrimacount != -1) {
					//ラクリマを見て
					if (newlacrimacount < Mathf.Floor(cost)) {
						//ラクリマが少ないと
						abiicon.GetComponent<ABILITYICON.AbilityIconManager>().SetShortage();
					}
				}

				//セレクトから選択できるように
				abiicon.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => Touch(abiicon));
				// Re-registers select and pointer listeners on every grid icon, whatever its
				// status, so each one can be selected after this pass.
				UtilityManager.Ins.AddEventListenerOnPointerEX(abiicon, _ => OnTouch(abiicon));
			}
		});
	}

	//ショトカのイベントを解除する
	public void ClearShortCutEvent() {
		// Touch calls this first, so only the newly selected icon ends up with get or star
		// listeners.
		_abiIcons.ForEach(ai => {
			ai.GetComponent<ABILITYICON.AbilityIconManager>().GetGetButton().onClick.RemoveAllListeners();
			ai.GetComponent<ABILITYICON.AbilityIconManager>().GetSetStarButton().onClick.RemoveAllListeners();
		});
	}

	//セレクトから選択された時
	public void OnTouch(GameObject abilityicon) {
		//非活性に戻す
		_abiIcons.ForEach(other => {
			// Every gauge is emptied before the Button is selected, so no partial fill remains on
			// another icon.
			other.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().GetProgressImage().fillAmount = 0;
		});

		//セレクト
		abilityicon.GetComponent<Button>().Select();
	}

	//選択リセット
	public void Touch(GameObject abilityicon) {
		//非活性に戻す
		_abiIcons.ForEach(other => {
			// Gauges are reset here too because Touch is also reached from TouchCommitAll after a
			// purchase.
			other.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().GetProgressImage().fillAmount = 0;
		});

		ClearShortCutEvent();
		//選択しているものを記録
		SelectedAbility = abilityicon;
		ABILITY.Ability ability = SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData;
		string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, ability.ID.ToString());
		// Stays empty for every status; the locked case sets it empty again.
		string desc = "";
		string effect = _utilityManager.MakeAbilityEffect(ability, _charaData, false);
		string episode = _utilityManager.MakeVolumeAndEpisode(ability.SOURCE_VOLUME, ability.SOURCE_OTHER_FLG, ability.SOURCE_EPISODE, ability.SOURCE_EPISODE_STRING);


		//案内板
		_restManager.GetComponent<RestManager>().MoveBook(COMDATA.EBOOKPOS.LEFT);

		var vdata = new DBOARD.DescriptionBoardViewData();
		//マジックは回数表示が必要
		vdata.Type = COMDATA.EBOARD.ABILITY;
		vdata.Name = name;
		vdata.Desc = desc;
		vdata.Effect = effect;
		vdata.EffectColor = _utilityManager.MakeAbilityEffectColor(ability);
		vdata.Episode = episode;
		vdata.Ability = ability;
		
		//回数
		switch (ability.eVALUTYPE) {
		case ABILITY.EABILITYTYPE.CONDITION_HP:
		case ABILITY.EABILITYTYPE.CONDITION_MP:
			// Counts owned magics for the first two CONBOs entries, so these ability types need at
			// least two.
			vdata.CountA = CountMagic(ability.CONBOs[0]);
			vdata.CountB = CountMagic(ability.CONBOs[1]);
			break;
		case ABILITY.EABILITYTYPE.MAGIC_ENHANCE:
			vdata.CountA = CountMagic(ability.ENHANCE_MAGICID);
			break;
		default:
			//0指定で表示しない
			break;
		}

		// The icon's status can overwrite what was filled above: a locked cell swaps its name and
		// effect for the locked text and clears the shortcuts.
		switch (SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Status) {
			case ABILITYICON.EABILITYICONSTATUS.LOCKED:
				//案内板
				vdata.Closed = true;
				vdata.Type = COMDATA.EBOARD.ABILITY;
				vdata.Name = UtilityManager.Ins.GetString( COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOCKD_DESCRIPTION );
				vdata.Desc = "";
				vdata.Effect = UtilityManager.Ins.GetString( COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOCKD_DESCRIPTION );
				vdata.EffectColor = _systemVariable.SystemColor.SystemColorTextDefult;
				vdata.Episode = "";

				//ショトカ
				_restManager.GetComponent<RestManager>().SetShortCut(false, false, null, null);

				Debug.Log("LOCKDE" + name);

				break;
			case ABILITYICON.EABILITYICONSTATUS.OPEND:
				//開けるかチェックする
				switch (_restManager.GetComponent<RestManager>().ViewMode) {
					case RestManager.EVIEW_MODE.EDITMODE:
					case RestManager.EVIEW_MODE.SALEMODE:
						// Same cost formula as UpdateOpen. With too little LIFE the shortcut is
						// shown without the hold indicator and the get button loses its listener;
						// otherwise the get button calls TouchCommitAll.
						float cost = (SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.COST + UtilityManager.Ins.GetAmuletSkill_CostDownValue())* SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Sale;
						//開いた状態ならすぐ取得できる
						if (_savedata.lacrimaDatas.Find(lc => lc.eLACRIMAID == LA.ELACRIMAID.LIFE).Number < Mathf.Floor(cost)) {
							_restManager.GetComponent<RestManager>().SetShortCut(false, false, null, SelectedAbility);
							SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().GetGetButton().RemoveListener();
						} else {
							_restManager.GetComponent<RestManager>().SetShortCut(true, false, SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().GetAbiIndicatorHold(), SelectedAbility);
							SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().GetGetButton().RemoveAllAndAddListener(() => TouchCommitAll());
						}
						break;
					case RestManager.EVIEW_MODE.VIEWMODE:
						break;
					default:
						break;
				}
				break;
			case ABILITYICON.EABILITYICONSTATUS.EARNED:	
				// Earned icons turn on long press and set the star button to add or remove,
				// depending on whether the book cover list holds this ability's ID; a null list
				// counts as not holding it.
				SelectedAbility.GetComponent<LongPressButtonManager>().enabled = true;
				if (_charaData.PlayerData.currentLacryma.bookCover.EABILITIDs != null) {
					if (_charaData.PlayerData.currentLacryma.bookCover.EABILITIDs.Count(e => e == abilityicon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.ID) > 0) {
						//外すボタン
						_restManager.GetComponent<RestManager>().SetShortCut(false, true, null, null);
						SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().GetSetStarButton().RemoveAllAndAddListener(() => TouchRemoveStar(SelectedAbility));

					} else {
						//星付けるボタン
						_restManager.GetComponent<RestManager>().SetShortCut(false, true, null, null);
						SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().GetSetStarButton().RemoveAllAndAddListener(() => TouchSetStar(SelectedAbility));
					}
				} else {
					//ブックカバーがなければ星付けるボタン
					_restManager.GetComponent<RestManager>().SetShortCut(false, true, null, null);
					SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().GetSetStarButton().RemoveAllAndAddListener(() => TouchSetStar(SelectedAbility));
				}
				break;
		}

		//案内板生成
		_utilityManager.SetDescriptionBoard(vdata, gameObject, _systemVariable.Utility.BOARD_RIGHT);
	}

	/// <summary>
	/// Returns 0 when the current lacryma has no magic with this ID.
	/// </summary>
	int CountMagic(MAGIC.EMAGICID eMAGICID) {
		return _charaData.PlayerData.currentLacryma.MagicList.Count(m => m.EMAGICID == eMAGICID);
	}

	//スターをすべて消す
	public void ClearStar() {
		// Walks the children of _content only, so event skill icons under _addContent keep their
		// stars.
		foreach (Transform a in _content.transform) {
			if (a.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Status == ABILITYICON.EABILITYICONSTATUS.EARNED) {
				a.gameObject.GetComponent<ABILITYICON.AbilityIconManager>().ClearStar();
			}
		}
	}

	//取得処理
	public void TouchCommitAll() {//すべての素材を取得できるようにする
		// Guards against a hold or get press before any Touch, and against buying a locked or
		// already earned icon.
		if (SelectedAbility == null) {
			return;
		}
		//未開放ならなにもしない
		if (SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Status != ABILITYICON.EABILITYICONSTATUS.OPEND) {
			return;
		}

		float cost = (SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.COST + UtilityManager.Ins.GetAmuletSkill_CostDownValue())* SelectedAbility.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Sale;
		// The balance is compared with the floored cost: at cost 7.5 a LIFE of 7 passes and 6
		// shows the shortage message.
		if (_savedata.lacrimaDatas.Find(lc => lc.eLACRIMAID == LA.ELACRIMAID.LIFE).Number < Mathf.Floor(cost)) {
			//mp足りない
			_utilityManager.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_REST_COST_SHORTAGE), COMDATA.ETEXTTYPE.WARNING, 2, _systemVariable.ScreenRest.restVariable.MSG_ADJUST, true);
		} else {
			//追加　
			GetAbility(SelectedAbility);
			// Touch runs again so the board and shortcuts show the icon as earned.
			Touch(SelectedAbility);
		}

	}
	/// <summary>
	/// Shows the same shortage message as TouchCommitAll without checking anything.
	/// </summary>
	public void TouchCommitError() {//マジックポイントでもさらに開けられない
		Debug.Log("コスト不足");
		_utilityManager.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_REST_COST_SHORTAGE), COMDATA.ETEXTTYPE.WARNING, 2, _systemVariable.ScreenRest.restVariable.MSG_ADJUST, true);
	}
	public void TouchSetStar(GameObject obj) {
	}
	public void TouchRemoveStar(GameObject obj) {
	}
	/// <summary>
	/// Rejects only null and earned icons; it checks neither the opened status nor the LIFE balance
	/// before GetAbility.
	/// </summary>
	public void TouchCommit(GameObject obj) {
		if (obj == null) {
			return;
		}

		//表示されている物で、まだ開けられないものをチェック
		if (obj.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Status == ABILITYICON.EABILITYICONSTATUS.EARNED) {
			return;
		}

		Debug.Log("タッチコミット");

		GetAbility(obj);
		Touch(obj);
	}
	

	//素材を追加する
	void GetAbility(int cost) {
		//cost分だけ減らす
		if (cost != 0) {
			// A cost of 0 makes no call. Otherwise a fresh LacrimaData is filled with the LIFE id
			// and Number lowered by cost, then handed to the lacryma UI with the ability effect
			// type.
			BDUILacrimaManager lc = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LACRIMA).GetComponent<BDUILacrimaManager>();//てすと
			LacrimaData data = new LacrimaData();

			//MPを減らす
			data.Number -= cost;
			Debug.Log("ラクリマ減少" + data.Number);
			data.eLACRIMAID = LA.ELACRIMAID.LIFE;
			lc.GetLacrima(data,EFFECTTYPE.ABILITY);
		}
	}

	//素材を追加する
	void GetAbility(GameObject icon) {
		//データ
		ABILITY.EABILITID id = icon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.ID;
		// Order matters: the ability is saved, the floored cost is charged, the icon turns earned,
		// stats change, and only then does UpdateOpen run, so the new cell already counts as
		// earned when its neighbours are opened.
		ABILITY.EABILITYTYPE type = icon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.eVALUTYPE;
		int val = icon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.VALUE;

		//取得
		_savedata.SetAbility(_charaData.PlayerData.currentLacryma, id);

		Debug.Log("アビリティ取得:" + id);

		//MPを減らす
		float cost = (icon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.AbilityData.COST + UtilityManager.Ins.GetAmuletSkill_CostDownValue())* icon.GetComponent<ABILITYICON.AbilityIconManager>().AbiViewData.Sale;
		// The float cost is floored before charging, so 7.5 charges 7, matching the balance
		// checks.
		GetAbility((int)Mathf.Floor(cost));

		icon.GetComponent<ABILITYICON.AbilityIconManager>().EarnedFX();
		icon.GetComponent<ABILITYICON.AbilityIconManager>().EarnedView(true);
		//その場でリストを更新
		//前提条件はつけないで追加
		AudioManager.Ins.PlaySE(AUDIO.ESE.ABILITY_COMMIT );

		//即時反映
		bool flgHP = false;
		bool flgMP = false;
		switch (type) {
			case ABILITY.EABILITYTYPE.HP:
				// HP and MP gains raise both the current and the maximum value, so the character
				// gets the bonus at once.
				_charaData.currentHp += val;
				_charaData.Hp += val;
				flgHP = true;
				break;
			case ABILITY.EABILITYTYPE.MP:
				_charaData.Mp += val;
				_charaData.currentMp += val;
				_charaData.MpGain += val;
				flgMP = true;
				break;
			case ABILITY.EABILITYTYPE.ATTACK:
				_charaData.Atk += val;
				break;
			case ABILITY.EABILITYTYPE.DEFENSE:
				_charaData.Def += val;
				break;
			case ABILITY.EABILITYTYPE.HEAL:
				//回復
				_charaData.Luc += val;
				break;
			case ABILITY.EABILITYTYPE.DODGE:
				break;
			default:
				break;
		}

		//更新
		int newlacrimacount = _savedata.lacrimaDatas.Find(ld => ld.eLACRIMAID == LA.ELACRIMAID.LIFE).Number;
		// flgfx true plays the opening effect on the newly opened neighbours; the LIFE count marks
		// cells the player can no longer afford.
		UpdateOpen(true,newlacrimacount);

		switch (type) {
			//魔法に対する処理→条件付けと強化
			case ABILITY.EABILITYTYPE.HP:
			case ABILITY.EABILITYTYPE.MP:
			case ABILITY.EABILITYTYPE.ATTACK:
			case ABILITY.EABILITYTYPE.DEFENSE:
			case ABILITY.EABILITYTYPE.HEAL:
			case ABILITY.EABILITYTYPE.MAGIC_ENHANCE:
			case ABILITY.EABILITYTYPE.BUFF_TURN:
			case ABILITY.EABILITYTYPE.DEBUFF_TURN:
			case ABILITY.EABILITYTYPE.ATTACK_NO_ELEMENT:
				// The ability is looked up again in the master by id so the rest screen can
				// refresh its magic list with the HP and MP flags set above.
				ABILITY.Ability ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(a => a.ID == id);
				_restManager.GetComponent<RestManager>().UpdateMagicList(flgHP, flgMP, ability);
				//本棚でアビリティ取得でMPが減ってグレーアウトしたマジックに追加
				break;
		}

		//モード
		switch (_viewMode) {
			// A purchase in sale mode ends the screen through the coroutine.
			case RestManager.EVIEW_MODE.SALEMODE:
				//シーン終了
				StartCoroutine(SaleAutoClose());
				break;
		}
	}

	//セール用
	public IEnumerator SaleAutoClose() {
		//ショトカを下げる(動作しなくする)
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
		// The shortcuts and both canvas groups are disabled before the one second wait, so nothing
		// else can be bought before the screen closes.
		gameObject.GetComponent<CanvasGroup>().interactable = false;

		//レストマネージャーを下げる(動作しなくする)
		_restManager.GetComponent<CanvasGroup>().interactable = false;

		//しばらく待つ
		yield return new WaitForSeconds(1);//この時間もセール倍率を求める時に含まれてしまいます。

		//アビリティ完了後は自動で帰る
		_restManager.GetComponent<RestManager>().CloseScreen();
	}

	//上下左右で隣接しているか確認する
	public ABILITY.EABILITYICONWAY IsLink(int earnedid , int checkmatrixid) {
		// Cells are ids 1 to 25, five per row. A neighbour across a row edge is rejected: from 6,
		// id 5 is one less but 6 starts a row, so the result is NONE; from 8, id 13 is five more,
		// so the result is SOUTH. Ids outside the grid, such as 26, never match.
		ABILITY.EABILITYICONWAY way = ABILITY.EABILITYICONWAY.NONE;

		//西
		if (earnedid - 1 == checkmatrixid) {
			if (earnedid == 1 || earnedid == 6 || earnedid == 11 || earnedid == 16 || earnedid == 21) {
				//西の足先だった
			} else {
				//西である
				way = ABILITY.EABILITYICONWAY.WEST;
			}
		}

		//東
		if (earnedid + 1 == checkmatrixid) {
			if (earnedid == 5 || earnedid == 10 || earnedid == 15 || earnedid == 20 || earnedid == 25) {
				//東の足先だった
			} else {
				//東である
				way = ABILITY.EABILITYICONWAY.EAST;
			}
		}

		//北
		if (earnedid - 5 == checkmatrixid) {
			if (earnedid >= 1 && earnedid <= 5) {
				//北の先端
			} else {
				way = ABILITY.EABILITYICONWAY.NORTH;
			}
		}

		//南
		if (earnedid + 5 == checkmatrixid) {
			if (earnedid >= 21 && earnedid <= 25) {
				//南の先端
			} else {
				way = ABILITY.EABILITYICONWAY.SOUTH;
			}
		}

		return way;
	}
}
