/*
 * Defines an editor-created asset listing guilds. Each guild has display data, a cut ID used as
 * its release condition, a background and music, separate solo and multiplayer quest ID lists, and
 * cut pairs plus event cut IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AUDIO;
using COMDATA;
using GUILD;
using DUN;
using QUEST;
using CUT;

namespace GUILD
{
    /// <summary>
    /// メニューより作成
    /// </summary>
    [CreateAssetMenu(menuName = "Masters/GuildMastar", fileName = "Guild", order = 0)]
    public class GuildMaster : ScriptableObject
    {
        public List<GUILD.Guild> Guilds = new List<Guild>();
    }

    [System.Serializable]
    public class Guild
    {
        public EGUILDID ID;
        public string NAME;
        [Header("ギルドアイコン")]
        public Sprite ICON;
        public ECUTID RELEASE_CONDITION;
        public string DESCRIPTION;

        [Header("ランクボーナス用アイコン")]
        public Sprite RANKBONUS_ICON;

        public BackGround BG;
        public AUDIO.EBGM BGM;
        public List<EQUESTID> SOLOQUEST;
        public List<EQUESTID> MULTIQUEST;
        public List<GuildCut> GUILDCUTs;

        [Header("ランクボーナスで解放するイベントを設定")]
        public List<CUT.ECUTID> EVENT_CUT_LISTs;

    }

    /// <summary>
    /// Each entry of a guild's GUILDCUTs list holds two cut IDs side by side, and this class stores
    /// them without any check between the pair.
    /// </summary>
    [System.Serializable]
    public class GuildCut
    {
        public CUT.ECUTID CLEARCUT;
        public CUT.ECUTID PLAYCUT;
    }
}
