namespace GUILD
{
    /// <summary>
    /// ギルドID
    /// </summary>
    [System.Serializable]
    public enum EGUILDID
    {
        /// <summary>
        /// Minus one marks no guild, so the default value zero is not "none" but the first guild;
        /// an unset field of this type reads as that guild.
        /// </summary>
        GL_NONE = -1,
        GL_FAIRYTAIL = 0,       //フェアリーテイル
        GL_CRIMESORCIERE,       //クリムソルシエール
        GL_SABERTOOTH,          //セイバートゥース
        GL_BLUEPEGASUS,         //ブルーペガサス
        GL_LAMIASCALE,          //ラミアスケイル
        GL_MERMAIDHEEL,         //マーメイドヒール
        /// <summary>
        /// Guild values run from zero in order, so they can double as array indices; new guilds
        /// belong before this catch-all only if stored values are also updated.
        /// </summary>
        GL_OTHER,               //その他
    }
}
