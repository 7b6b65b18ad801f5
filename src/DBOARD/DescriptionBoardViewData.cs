/*
 * Plain data holder for a description board: type, texts and effect color, an optional button
 * action, a modal flag, the related ability or amulet, and difficulty and count values.
 */
using System;
using UnityEngine;
using ABILITY;
using COMDATA;
using AMULET;

namespace DBOARD
{
    public class DescriptionBoardViewData
    {
        public EBOARD Type;
        public string Name;
        public string Desc;
        public string Effect;
        public Color EffectColor;
        public string Episode;
        public bool Button;
        public Action Action;
        public bool Modal;
        public Ability Ability;
        public Amulet Amulet;

        public bool Closed;

        public int DifficultyTotal;
        public int DifficultyCurrent;

        public bool LibraryFLG;
        public int CountA;
        public int CountB;
    }
}
