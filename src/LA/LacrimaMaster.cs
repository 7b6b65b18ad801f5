/*
 * Defines an editor-created asset listing lacrima entries, each holding an ID, name, description,
 * icon, a BUYC integer and a lacrima type, with no logic beyond storage.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using COMDATA;
using CHAR;
using CUT;
using ITEM;
using ENEMY;

namespace LA
{
    /// <summary>
    /// メニューより作成
    /// </summary>
    [CreateAssetMenu(menuName = "Masters/Lacrima", fileName = "Lacrima", order = 0)]
    public class LacrimaMaster : ScriptableObject
    {
        public List<LA.Lacrima> Lacrimas = new List<LA.Lacrima>();
    }

    ////ラクリマ
    [System.Serializable]
    public class Lacrima
    {
        public ELACRIMAID ID;
        public string NAME;
        public string DESCRIPTION;
        public Sprite ICON;
        public int BUYC;
        public ELACRIMATYPE ELACRIMATYPE;
    }
}
