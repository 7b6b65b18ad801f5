/*
 * Holds dungeon-screen timings, camera pan settings, unlock cut IDs and terrain rules. It also
 * holds small parameter classes for the guild, save/load and other screens, several of which
 * declare no fields. IsTerrainEnable is the only method, and it answers whether a room type is in
 * the terrain list.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace SYS
{
	//ダンジョンスクリーン用　パラメータ
	[System.Serializable]
	public class ScreenDungeonVariable
    {
        public float WaitLacrimaPanelEvent;
        public float WaitStopAnimation;
        public float WaitFadeAnimation;

        [Header("ResumeでMAPを再生生成する際の床が落ちるまでの時間")]
        public float ResumeWaitDropMapWait;

        [Header("カメラ　PANに使用すパラメータ")]
		public float DungeonCameraSizePanOffset = 50;
        [Header("カメラ　PAN中のリセット時の戻りの速度に使用すパラメータ")]
		public float ResetWait = 0.1f;
        [Header("カメラ　PANに使用すパラメータ　SIZEはGetDungeonSize()で計算しているのでDon't' care")]
		public CUT.CameraControl cameraControl;

		[Header("裏ボスカット再生用アミュレットID")]
		public List<AMULET.EAMULETID> KeyAmuletIDs;

		[Header("ダンジョン選択機能の解放CUTID")]
		public CUT.ECUTID DungeonSelectReleasID;

        [Header("ダンジョン選択機能の有効なクエストタイプを設定する")]
		public List<QUEST.EQUESTTYPE> DUNGEON_SELECT_ENABLE_QUEST_TYPE;

		[Header("地形効果を適応するパネル")]
		public List<EV.EROOMTYPE> TERRAIN_ENABLE_ROOM_TYPEs;
		public bool IsTerrainEnable(EV.EROOMTYPE eROOMTYPE)
		{
			// FindIndex does a linear search and returns true as soon as any entry equals the room
			// type. Duplicates are therefore harmless, an empty list gives false for every type,
			// and a null list makes the call throw.
			return ( TERRAIN_ENABLE_ROOM_TYPEs.FindIndex((EV.EROOMTYPE te) => { return te == eROOMTYPE; } ) != -1 ); 
		}

		[Header("LoadMap方式の床が落ちるまでの時間")]
		public float WaitDropMapWait_LoadingMapSolo = 0.1f;
		[Header("ナビゲーションモードのブラックパネルのSortingoder")]
		public int NaviGatePanelOder = 55;
		[Header("ナビゲーションモードのブラックパネルのデフォルトSortingoder")]
		public int DefNaviGatePanelOder = 52;
	}
	//ClearDataScreen用　パラメータ
	[System.Serializable]
	public class ScreenClearDataVariable
	{

	}
    //ゲストパーティ画面

	[System.Serializable]
	public class ScreenGuildVariable
	{
		public CUT.ECUTID GUILD_MULTI;
		public CUT.ECUTID GUILD_SELECT;
		public CUT.ECUTID CHARA_INFO;
		public CUT.ECUTID AMULET_INFO;
		public QUEST.EQUESTID NOINFOID = QUEST.EQUESTID.QS_LABYRINTH;

	}
	//魔法DESCRIPTION画面 MagicDirectionPanelに入力

	[System.Serializable]
	public class ScreenMagicDescriptionVariable
	{
	}

	//スタートボタン　直下の画面
	[System.Serializable]
	public class ScreenMemberSelectVariable
	{

	}

	[System.Serializable]
    public class ScreenQuestBoardVariable
    {
	}
    [System.Serializable]
    public class ScreenQuestOrderVariable
    {
	}
    //セーブ＆ロード画面
	[System.Serializable]
	public class ScreenSaveLoadVariable
	{
        public float AutoSaveMassageWait = 2;
        
        public Vector3 AdjustPos;
	}
        
    //タイトルパラメータ

	[System.Serializable]
	public class ScreenTitleVariable
	{
	}
}
