/*
 * Runs one dungeon turn: it resets the shortcut, cinematic and camera UI, fades the current room's
 * action panel, counts a step, then builds or reloads the floor's rooms according to the dungeon
 * create type. After the build it applies turn-end amulet effects, saves, and either hands off to
 * the lantern event or re-enables navigation and input. Small data holders and enums for room
 * types, connections and save points sit alongside.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Threading.Tasks;
using CAM;

namespace DUNGEON
{
	public class NgRoomType
	{
		public EV.EROOMTYPE eROOMTYPE;
		public int steps;
	}

	/// <summary>
	/// Input bundle: starting floor, quest, difficulty, and flags for skipping talk, resuming,
	/// tutorial and a debug screenshot mode.
	/// </summary>
	public class DungeonManager_In
	{
		public int startfloor;
		public QUEST.EQUESTID eQUESTID ;
		public DIFF.EDEFFID eDEFFID ;


		public bool talkSkipFlg;
		public bool Resume;
		public bool tutorialFlg;
		public bool DbgScreenShotMode;
		public ScreenShotData  ScreenShotData;
	}

	/// <summary>
	/// Holds an integer min/max probability pair; RoomRewardType below keeps the same pair as
	/// floats.
	/// </summary>
	[Serializable] public class RoomType
	{//ルームタイプの試験
		public EV.EROOMTYPE eROOMTYPE;
		public int room_prob_min;
		public int room_prob_max;
	}

    [Serializable]
    public class RoomRewardType
    {//ルームタイプの試験
        public QUEST.RewardData reward;
        public float room_prob_min;
        public float room_prob_max;
    }

    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// 次のフロアへの遷移開始
        /// </summary>
        /// <returns></returns>
        public async void DungeonScreenStart()
		{
            //ショートカットUIを消す
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
            DungeonShortCut();

			//ダンジョンの流れではずっと使わない
			SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic( false );
			//カメラ初期化
			CameraInit();

			_screenBDUI.SetActive(true);
			SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);

			if (_tmpRoomObject != null)
			{
				// The fade coroutine is started but not waited on, so it runs alongside the delay
				// below; it is skipped when no room object is held.
				StartCoroutine(_tmpRoomObject.GetComponent<DungeonRoomManager>().ActionPanelAnimeFade(_dungeonVariable.WaitFadeAnimation));
			}
			
			// Incremented before the floor work, so every call counts a step even when the lantern
			// event follows.
			_currentPlayerSteps++;

			await Task.Delay(500);

			// Set true only by the two LoadingMapFree cases; an unmatched create type runs no case
			// and leaves it false.
			bool TeamFree = false;
			switch (GetEDungeonCreateType())
			{
				// フロア作成パターン

				case QUEST.EDungeonCreateType.CreateNeeded:
					// 必要なフロア作成
					UniTaskCompletionSource def = new UniTaskCompletionSource();
					CreateDungeonfloorNeeded();
					CreateRoomEventNext();
					// The completion source is handed to the view builder, and awaiting its task
					// holds the turn until that builder signals, so connecting rooms and disabling
					// events run after it.
					CreateViewRoomData(_saveData.currentDungeon.CurrentPos, def, 0.1f);
					await def.Task.ToCoroutine();
					ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
					DisableRoomEvent(_saveData.currentDungeon.CurrentPos);
					break;
				case QUEST.EDungeonCreateType.CreateRandamall:
					// 全ランダムフロア作成
					UniTaskCompletionSource def2 = new UniTaskCompletionSource();
					CreateViewRoomData(_saveData.currentDungeon.CurrentPos, def2, 0.1f);
					await def2.Task.ToCoroutine();
					break;

				// フロア読み込みパターン
				case QUEST.EDungeonCreateType.LoadingMapFree:
					ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
					DisableRoomEventTeamFree();
					TeamFree = true;
					break;
				case QUEST.EDungeonCreateType.LoadingMap:
					ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
					DisableRoomEventTeam();
					break;
				case QUEST.EDungeonCreateType.LoadingMapSolo:
					ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
					DisableRoomEventSolo();
					break;
				case QUEST.EDungeonCreateType.LoadingMapTeamNeeded:
					// 必要なフロア作成
					UniTaskCompletionSource def3 = new UniTaskCompletionSource();
					CreateViewRoomData_RoomNoDestory(_saveData.currentDungeon.CurrentPos, def3, 0.1f);
					await def3.Task.ToCoroutine();
					ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
					DisableRoomEventSolo();
					break;
				case QUEST.EDungeonCreateType.LoadingMapFreeNeeded:
					// 必要なフロア作成
					 def = new UniTaskCompletionSource();
					CreateViewRoomData_RoomNoDestory(_saveData.currentDungeon.CurrentPos, def, 0.1f);
					await def.Task.ToCoroutine();
					ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
					DisableRoomEventTeamFree();
					TeamFree = true;
					break;
			}

			//アミュレットエフェクト
			SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.AmuletEffect(AMULET.EEFFECT_TIMING.DUNGEON_TRUNEND);

			//セーブデータを更新して書き込みをする
			UpdateSaveData(ESAVETYPE.TURNEND);
			// Set after UpdateSaveData and before AutoSave so the written save records a dungeon
			// resume point.
			_saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;
            SingletonMonoBehaviour<GameManager>.Ins.AutoSave();

            //ランタンが0だったら排気ループへ
            if (_saveData.currentDungeon.CurrentLantan <= 0)
            {
                LantanEvent();
            }
            //ランタンが0以上だったら通常のループ
            else
            {
                RoomData roomdata = _tmpRoomObject.GetComponent<DungeonRoomManager>().RoomData;

                // TeamFree from the switch above is passed on here.
                SetRoomNavigation(roomdata, TeamFree);

                SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(true);
                DungeonScreenControl(true);
                EnableEventListerner(true);

                _bDUICameraControl = _screenBDUI.GetComponent<BDUIManager>().GetUIObject(EUIOBJ.CAMERA);

                GetButton(_bDUICameraControl.GetComponent<BDUICameraControlManager>().GetPanButtonObject()).RemoveAllAndAddListener(() =>
                {
                    StartPanCameraControl();
                });
                _semFlg = false;
            }
        }

        /// <summary>
        /// Values follow a four-bit mask with N=8, E=4, W=2, S=1; for example N and E give 8+4=12,
        /// which is NE, and all four give 15, NEWS.
        /// </summary>
        private enum EROOMCONNECTTYPE
        {
            NONE ,
            S	 ,
            W	 ,
            WS	 ,
            E	 ,
            ES	 ,
            EW	 ,
            EWS	 ,
            N	 ,
            NS	 ,
            NW	 ,
            NWS	 ,
            NE	 ,
            NES	 ,
            NEW	 ,
            NEWS ,
        }

        /// <summary>
        /// This method saves with TURNEND; the other values name further points in the run where a
        /// save is made.
        /// </summary>
        public enum ESAVETYPE
        {
            NONE ,
            DUNGEONSTART ,
            FLOORSTART ,
            TURNEND ,
            FLOORCLER ,
            GAMEOVER ,
            RESUME_DUNGEONSTART,
            RESUME_FLOORSTART,
            FLOOR_START_NEXT_FLOOR,
        }
    }
}
