using COMDATA;
using CUT;
using System.Collections.Generic;
using UnityEngine;

namespace DUN
{
    /// <summary>
    /// ダンジョンデータリストScriptableObject
    /// </summary>
    [CreateAssetMenu(fileName = "Dungeon", menuName = "Masters/Dungeon")]
    public class DungeonMaster : ScriptableObject
    {
        /// <summary>
        /// ダンジョンデータリスト
        /// </summary>
        public List<Dungeon> DGs = new List<Dungeon>();
    }


    /// <summary>
    /// ダンジョンデータ
    /// </summary>
    [System.Serializable]
    public class Dungeon
    {
        /// <summary>
        /// ダンジョンID
        /// </summary>
        public EDUNGEONID ID;

        /// <summary>
        /// ダンジョン名
        /// </summary>
        public string NAME;

        /// <summary>
        /// フロア画像
        /// </summary>
        [Header("ダンジョンのフロア画像を指定")]
        public ImgRooms IMGROOM;
        /// <summary>
        /// ダンジョンのBGM
        /// </summary>
        public AudioClip BGM;

        /// <summary>
        /// ダンジョンバトル時のBGM
        /// </summary>
        public AudioClip BATTLEBGM;
        /// <summary>
        /// ダンジョン探険地画像
        /// </summary>
        public Sprite IMAGE;

        /// <summary>
        /// バトル時の背景
        /// </summary>
        [Header("BACKGROUND/INSTANTIATE_FX/INSTANTIATE_OBJECTのみ指定可能")]
        public List<Behavior> BattleBGs = new List<Behavior>();
    }
    /// <summary>
    /// 背景のデータ
    /// UIはOrthographic Size =　１　Orthographic Size  で設定しないと、背景画像がぼやける様になるので注意
    /// </summary>
    [System.Serializable] 
    public class BackGround
    {
        /// <summary>
        /// 背景画像
        /// </summary>
        [Header("背景画像")]
        [SerializeField] public Sprite[] BACKGROUND_SPRITE;

        /// <summary>
        /// 背景画像マテリアル
        /// </summary>
        [Header("背景画像マテリアル")]
        [SerializeField]　public  Material BG_MATERIAL;
        /// <summary>
        /// スクロール方向応じて背景画像を連続に配置する（スクロールしないならIMAGE_MAX=1とする)
        /// </summary>
        [Header("スクロール方向応じて背景画像を連続に配置する"
            + "（スクロールしないならIMAGE_MAX=1とする)")]
        [SerializeField]　public  ESCROLLDIRECTION ESCROLLDIRECTION;
        /// <summary>
        /// 背景画像のオフセット (ズラす値)(左右スクロール対応の場合は1画像分、左にズラす)
        /// </summary>
        [Header("背景画像のオフセット (ズラす値)(左右スクロール対応の場合は1画像分、左にズラす)"
            )]
        [SerializeField]　public  Vector2[] BACKGROUND_OFFSETS;
        /// <summary>
        /// 背景画像のサイズ (スクロールの幅はこちらで制御)
        /// </summary>
        [Header("背景画像のサイズ (スクロールの幅はこちらで制御)"
            )]
        [SerializeField]　public  Vector2[] BACKGROUND_SPRITE_SIZES;

        /// <summary>
        /// 背景画像のスクロール率 (奥(0)の物程小さめに指定)
        /// </summary>
        [Header("背景画像のスクロール率 (奥(0)の物程小さめに指定)"
            )]
        [SerializeField]　public  float[] SCROLL_RATES;

        /// <summary>
        /// 背景画像のSortingOrder
        /// </summary>
        [Header("背景画像のSortingOrder"
            )]
        [SerializeField]　public  int[] SORTING_ORDER;

        /// <summary>
        /// 背景画像のローカルスケール　参考値 100:100
        /// </summary>
        [Header("背景画像のローカルスケール　参考値 100:100"
            )]
        [SerializeField]　public  Vector3[] SPRITE_LOCAL_SCALE;


        /// <summary>
        /// 背景画像 SpriteRender size 参考値 :20 : 4
        /// </summary>
        [Header("背景画像 SpriteRender size 参考値 :20 : 4"
            )]
        [SerializeField]　public  Vector3[] SPRITE_SIZE;

        // Simple Structure
        /// <summary>
        /// カメラからUIへの距離 (カメラの位置や3Dオブジェクトのサイズによるが30～指定)
        /// </summary>
        [Header("カメラからUIへの距離 (カメラの位置や3Dオブジェクトのサイズによるが30～指定)")]
        [Range(30f, 100f)]
        [SerializeField] public  float PLANE_DISTANCE = 30.0f;
        /// <summary>
        /// 背景画像を左右に何個配置するか (右スクロールのみなら2、左右スクロール対応なら3)
        /// </summary>
        [Header("背景画像を左右に何個配置するか (右スクロールのみなら2、左右スクロール対応なら3)"
            )]
        [Range(1, 3)]
        [SerializeField]　public  int IMAGE_MAX = 2;
        /// <summary>
        /// スクロール時間
        /// </summary>
        [Header("スクロール時間"
            )]
        [Range(0.1f, 3)]
        [SerializeField]　public  float SCROLL_DURATION = 1f;
        /// <summary>
        /// スクロール速度の上限 (多分deltaTimeが掛かるので大きめに指定)
        /// </summary>
        [Header("スクロール速度の上限 (多分deltaTimeが掛かるので大きめに指定)"
            )]
        [Range(500f, 10000)]
        [SerializeField]　public  float SCROLL_SPEED_MAX = 1000f;

        /// <summary>
        /// 背景画像 SpriteRender のDrawMode設定
        /// </summary>
        [Header("背景画像 SpriteRender のDrawMode設定")]
        [SerializeField]　public  SpriteDrawMode SpriteDrawMode = SpriteDrawMode.Tiled;
        /// <summary>
        /// 背景画像 SpriteRender のMask設定
        /// </summary>
        [Header("背景画像 SpriteRender のMask設定")]
        [SerializeField]　public  SpriteMaskInteraction spriteMaskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    }

    /// <summary>
    /// ダンジョンの背景を作る
    /// </summary>
    [System.Serializable]
    public class ImgRooms
    {
        /// <summary>
        /// 地形リスト
        /// </summary>
        public List<Sprite> TILES;

        /// <summary>
        /// 物体リスト
        /// </summary>
        public List<Sprite> OBJS;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_N;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_E;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_W;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_S;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_NE;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_ES;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_WS;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_NW;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_NES;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_NWS;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_NEW;

        /// <summary>
        /// 壁画像
        /// </summary>
        public Sprite ROOMWALL_EWS;

        //追加の部分
        public Sprite ROOMWALL_EDGE_NW;

        /// <summary>
        /// The EDGE sprites sit beside the plain wall sprites; they have no header or summary in
        /// the inspector.
        /// </summary>
        public Sprite ROOMWALL_EDGE_NE;

        public Sprite ROOMWALL_EDGE_ES;

        public Sprite ROOMWALL_EDGE_WS;

    }
}
