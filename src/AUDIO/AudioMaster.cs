/*
 * Holds the audio master asset. Its lists bind BGM and SE enum IDs to clips, and another list
 * assigns a BGM ID to each screen. SortList reorders the two clip lists in place by numeric ID and
 * leaves the screen list in its stored order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AUDIO
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Audio", menuName = "Masters/Audio", order = 0)]
    public class AudioMaster : ScriptableObject
    {
        public Audio AUDIO;
    }

    [System.Serializable]
    public class Audio
    {

        [SerializeField] public List<AudioBGMClips> AUDIO_BGM_CLIPs = new List<AudioBGMClips>();
        [SerializeField] public List<AudioSEClips> AUDIO_SE_CLIPs = new List<AudioSEClips>();

        [SerializeField] public List<ScreenBGM> ScreenBGMs = new List<ScreenBGM>();

        public void SortList()
        {

            // Subtracting the enum values gives ascending order; for IDs 5 and 2 the comparison
            // returns 3, so 2 is placed first.
            AUDIO_BGM_CLIPs.Sort((a, b) => (int)a.ID - (int)b.ID);
            AUDIO_SE_CLIPs.Sort((a, b) =>  (int)a.ID - (int)b.ID);


        }
    }

    [System.Serializable]
    public class AudioBGMClips
    {
        public EBGM ID;
        public AudioClip CLIP;
    }

    [System.Serializable]
    public class AudioSEClips
    {
        public ESE ID;
        public AudioClip CLIP;
    }

    [System.Serializable]
    public class ScreenBGM
    {
        public COMDATA.ESCREEN SCREEN;
        public EBGM BGM;

    }
}
