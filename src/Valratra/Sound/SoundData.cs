using UnityEngine;

namespace Valratra.Sound
{
    [System.Serializable]
    public class SoundData
    {
        public AudioClip AudioClip;
        public float VolumeScale = 1f;
    }
}
