/*
 * Defines serializable amulet data. An Amulet holds identity, display text, shop, grade and
 * source-volume data, plus a list of AmuletValue effects. Each AmuletValue's eAMULETYTYPE decides
 * which of its fields apply, and the private IsEnable_* predicates encode that mapping.
 * MagicChange and the EX_* classes are small payloads that effects point to for changing or
 * strengthening magic.
 */
using COMDATA;
using System;
using System.Collections.Generic;
using UnityEngine;

//データ化するお守りクラス
//----------------------------------------------------
namespace  AMULET
{
    [Serializable]
    public class Amulet
    {
        public EAMULETID ID;
        public string NAME;
        public string DESCRIPTION;
        [Header("ライブラリに非表示判定用（デバッグ系は立てること）")]
        public bool LIBRARY_HIDDEN_FLG;//ライブラリに非表示判定用
        public Sprite ICON;
        public CHAR.ECHARAID eCHARAID;
        public QUEST.EQUESTTYPE eQUESTTYPE;
        public int BUYC;
        public int GREAD;
        public EEFFECT_TIMING eFFECT_TIMING;
        /// <summary>
        /// One amulet can carry several effects, each with its own type and payload.
        /// </summary>
        public List<AmuletValue> AMULETVALUES;
        public EAMULETCATEGORY eAMULETCATEGORY;
        public bool INSTANT_FLG;
        //特定のボリュームに出現
        public int SOURCE_VOLUME;
        public int SOURCE_EPISODE;//そのボリューム上で出現するエピソード(テキストリソースから取得用)
        public string SOURCE_EPISODE_STRING;//エピソード番号追加文字
        public bool SOURCE_OTHER_FLG;
        public ABILITY.EABILITID DEFAULT_ABILITY;
        public CUT.ECUTID CON_CLEAR_CUTID;
    }

    /// <summary>
    /// Pairs an element with an integer amount; the list of these is flagged only for
    /// MAGIC_ENHANCE_ELEMENT.
    /// </summary>
    [Serializable]
    public class EX_MAG_ELEMENT_VALUE
    {
        public COMDATA.EELEMENT eELEMENT;
        public int Value;
    }
        /// <summary>
        /// Pairs a magic ID with an integer amount; the list of these is flagged only for
        /// MAGIC_ENHANCE.
        /// </summary>
        [Serializable]
    public class EX_MAGVALUE
    {
        public MAGIC.EMAGICID eMAGICID;
        public int Value;
    }


/// <summary>
/// A single amulet effect: eAMULETYTYPE selects which of the following fields are meaningful.
/// </summary>
[Serializable]
public class AmuletValue
{

    public EAMULETYTYPE eAMULETYTYPE;

    public ABILITY.EABILITID ADD_SKILL ;
    public int VALUE;

    [Header("(範囲は0,1の範囲\u30001で100％)")]
    [Range(0f,1f)]public float F_VALUE;

    //追加するカード
    [Header("追加するカードリスト")]
    public List<MAGIC.EMAGICID> eX_MAGIC_LIST;
    [Header("強化する魔法情報")]
    public List<EX_MAGVALUE> eX_MAGVALUE;
    [Header("強化する魔法情報")]
    public List<EX_MAG_ELEMENT_VALUE> eX_MAG_ELEMENT_VALUEs;
    [Header("変更する魔法情報")]
    public MagicChange MagicChange;
    //入手するアイテムリスト
    [Header("入手するアイテムリスト")]
    public List<ItemData> EITEMIDs;
    /// <summary>
    /// Both ITEM_ADD and ITEM_ADD_RANDOM use EITEMIDs.
    /// </summary>
    bool IsEnable_ITEMADD()                     //アイテム追加
    {
           switch (eAMULETYTYPE)
        {
            case EAMULETYTYPE.ITEM_ADD:
            case EAMULETYTYPE.ITEM_ADD_RANDOM:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Only MAGIC_HOLDER uses the added-card list eX_MAGIC_LIST.
    /// </summary>
    bool IsEnable_EX_MAGICLIST()               //魔法ホルダー
    {
        switch (eAMULETYTYPE)
        {
            case EAMULETYTYPE.MAGIC_HOLDER:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only MAGIC_CHANGE uses the MagicChange pair.
    /// </summary>
    bool IsEnable_EX_CHANGE()                   //魔法の変更
    {
        switch (eAMULETYTYPE)
        {
            case EAMULETYTYPE.MAGIC_CHANGE:
                return true;
        }
        return false;
    }
    bool IsEnable_EX_MAGVALUE()                 //魔法の強化
    {
     switch (eAMULETYTYPE)
        {
            case EAMULETYTYPE.MAGIC_ENHANCE:
                return true;
        }
        return false;
    }
    bool IsEnable_EX_MAGVALUE_ELEMENT()                 //魔法の強化
    {
        switch (eAMULETYTYPE)
        {
            case EAMULETYTYPE.MAGIC_ENHANCE_ELEMENT:
                return true;
        }
        return false;
    }
    //それ以外
    bool IsEnable_EX_VALUE()
    {
        switch (eAMULETYTYPE)
        {
            case EAMULETYTYPE.LUCKY:
            case EAMULETYTYPE.MAGIC_HOLDER:
            case EAMULETYTYPE.MAGIC_ENHANCE:
            case EAMULETYTYPE.MAGIC_CHANGE:
            case EAMULETYTYPE.ITEM_ADD:
            case EAMULETYTYPE.LACRIMA_ADD:
            case EAMULETYTYPE.MAGIC_ENHANCE_ELEMENT:
            case EAMULETYTYPE.SHOP_DISCOUNT:
            case EAMULETYTYPE.RESURRECTION:
            case EAMULETYTYPE.EVENT_ITEM:
            case EAMULETYTYPE.HPHEAL_PER:
                return false;
        }
        return true;
    }

    //スキルの追加
    bool IsEnable_SKILL()                 
    {
        switch (eAMULETYTYPE)
        {
            // Only SKILL_ADD uses ADD_SKILL.
            case EAMULETYTYPE.SKILL_ADD:
                return true;
        }
        return false;
    }


         /// <summary>
         /// All five types here also return false from IsEnable_EX_VALUE, so for them F_VALUE is
         /// flagged in place of VALUE.
         /// </summary>
         bool IsEnable_F_VALUEt()
    {
        switch (eAMULETYTYPE)
        {
            case EAMULETYTYPE.LUCKY:
            case EAMULETYTYPE.LACRIMA_ADD:
            case EAMULETYTYPE.SHOP_DISCOUNT:
            case EAMULETYTYPE.RESURRECTION:
            case EAMULETYTYPE.HPHEAL_PER:
                 return true;
        }
        return false;
    }
}

/// <summary>
/// Names the magic to replace and the magic that replaces it, for MAGIC_CHANGE effects.
/// </summary>
[Serializable]
public class MagicChange
{
    public MAGIC.EMAGICID BaseMagic;
    public MAGIC.EMAGICID ChangeMagic;
}

}
