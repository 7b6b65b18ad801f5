/*
 * Serializable settings for one StoryUIManager caption: display time, font size, type-in duration,
 * position and text, plus two enum tags that the shown code does not read.
 */
using System;
using CHAR;
using CUT;
using UnityEngine;


namespace STORY
{
    [Serializable]
    public class StoryViewData
    {
        public float Duration = 3f;
        public float StoryFontSize = 24f;

        public float StoryFadeDuration = 0.25f;

        public Vector3 Position;
        public string StoryString;
        public ECUTTALK eCUTTALK;
        public ECHARAID eCHARAID;
    }
}
