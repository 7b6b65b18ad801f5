/*
 * Declares the asset that lists terrain effects. Each entry ties an E_TERRAIN_ID to battle buff
 * and debuff data, and to separate effect and object placements for the dungeon panel and for
 * battle. Every placement is a position paired with an effect or object id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TE;
using CUTFX;
using CUTOBJ;
using BU;

namespace TE
{
    [CreateAssetMenu(fileName = "TerrainEffects", menuName = "Masters/TerrainEffects")]
    public class TerrainEffectMaster : ScriptableObject
    {
        public List<TerrainEffect> TEs = new List<TerrainEffect>();
    }

    [Serializable]
    public class TerrainEffect
    {
        public E_TERRAIN_ID ID;
        public string NAME;
        [Header("バトルで適応するバフデバフ効果")]
        public List<BuffDebuffIndividualData> BUFFDEBUFFIDs;
        [Header("ダンジョンでのエフェクト")]
        public List<TerrainViewFx> DungeonPanelTerrainFxs;
        [Header("ダンジョンでのオブジェクト")]
        public List<TerrainViewObj> DungeonPanelTerrainObjs;
        [Header("バトル中のエフェクト")]
        public List<TerrainViewFx> BattleTerrainFxs;
        [Header("バトル中のオブジェクト")]
        public List<TerrainViewObj> BattleTerrainObjs;
    }

    [Serializable]
    public class TerrainViewFx
    {
        public Vector3 POS;
        public EFXID EFXID;
    }
    [Serializable]
    public class TerrainViewObj
    {
        public Vector3 POS;
        public EOBJID EOBJID;
    }

    /// <summary>
    /// Has no Serializable attribute and is not referenced by the master, so it is never stored in
    /// the asset and only carries a GameObject at runtime.
    /// </summary>
    public class TerrainEffectData
    {
        public GameObject Obj;
    }
}
