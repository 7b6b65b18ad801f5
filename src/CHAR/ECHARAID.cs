namespace CHAR
{
    /// <summary>
    /// キャラ
    /// </summary>
    public enum ECHARAID
    {
        /// <summary>
        /// Character ids are grouped by hundreds or fifties. The numbers between the groups are not
        /// defined.
        /// </summary>
        CH_None = 0,              // なにもなし
        CH_Natsu = 1,              // ナツ
        CH_Lucy = 2,              // ルーシィ
        CH_Gray = 3,              // グレイ
        CH_Erza = 4,              // エルザ
        CH_Wendy = 5,              // ウェンディ
        CH_Gildarts = 6,              // ギルダーツ
        CH_Sting = 7,              // スティング
        CH_Rogue = 8,              // ローグ
        CH_Ichiya = 9,              // イチヤ
        CH_Jubia = 10,             // ジュビア
        CH_Laxus = 11,             // ラクサス
        CH_Gajil = 12,             // ガジル
        CH_Mirajane = 13,             // ミラジェーン
        CH_Yukino = 14,             // ユキノ
        CH_Gerald = 15,             // ジェラール
        CH_Kagura = 16,             // カグラ
        CH_ENatsu = 17,             // エクシードナツ
        CH_Sherria = 18,             // シェリア
        CH_Lyon = 19,             // リオン
        CH_Jura = 20,             // ジュラ
        CH_Hibiki = 21,             // ヒビキ
        CH_Eve = 22,             // イヴ
        CH_Millianna = 23,             // ミリャーナ
        CH_Risley = 24,             // リスリー
        CH_Meredy = 25,             // メルディ
        CH_Cobra = 26,             // コブラ
        CH_Sorano = 27,             // ソラノ
        CH_Levy = 28,             // レビィ
        CH_Elfman = 29,             // エルフマン
        CH_Lisanna = 30,             // リサーナ
        CH_Cana = 31,             // カナ
        CH_Flare = 32,             // フレア
        CH_Brandish = 33,             // ブランディッシュ
        CH_Ren = 34,             // レン
        CH_Mest = 35,             // メスト

        /// <summary>
        /// 50 is set apart from the 1-35 block of main characters.
        /// </summary>
        CH_Auther = 50,             // オリジナル1

        /// <summary>
        /// Panther has no comment but is explicitly 104.
        /// </summary>
        CH_Happy = 100,            // ハッピー
        CH_Charles = 101,            // シャルル
        CH_Lector = 102,            // レクター
        CH_Frosch = 103,            // フロッシュ
        CH_Panther = 104,

        CH_Labi = 200,            // 博士ラビ
        CH_Enemy = 201,            // 汎用敵
        CH_Other = 202,            // 一般人
        CH_Shop = 203,            // ショップ店主

        CH_Touka = 250,            // トーカ

        CH_Yakuto = 300,            // ヤクト
        CH_Shiki = 301,            // シキ
        CH_Haru = 302,            // ハル

        /// <summary>
        /// The ids at 900 are for point sequences and are separate from all character ids.
        /// </summary>
        CH_PTSEQ_1 = 900,            // ポイントシーケンス用 
        CH_PTSEQ_2 = 901,            // ポイントシーケンス用 
        CH_MAIN,
        PC,
    }
}
