/*
 * Plays sound clips. One-shot sounds share a single AudioSource created in Awake, while each
 * looped sound gets a new GameObject with its own AudioSource, kept in a list.
 */
using System.Collections.Generic;
using UnityEngine;
using Valratra.DesignPatterns;

namespace Valratra.Sound
{
    public class SoundManager : SingletonMonobehaviour<SoundManager>
    {
        private AudioSource _mainAudioSource;
        private List<AudioSource> _loopAudioSources;

        protected override void Awake()
        {
            base.Awake();
            _mainAudioSource = InstantiateAudioSouce();
            _loopAudioSources = new List<AudioSource>();
        }

        public void Play(SoundData s)
        {
            // VolumeScale applies to this clip only, and overlapping one-shots mix on the same
            // source.
            _mainAudioSource.PlayOneShot(s.AudioClip, s.VolumeScale);
        }

        public void PlayLooped(SoundData s)
        {
            AudioSource audioSource = InstantiateAudioSouce();
            audioSource.loop = true;
            audioSource.clip = s.AudioClip;
            // Each call adds another source, so starting the same looped sound twice plays two
            // copies.
            audioSource.volume = s.VolumeScale;
            audioSource.Play();
            _loopAudioSources.Add(audioSource);
        }

        private AudioSource InstantiateAudioSouce()
        {
            GameObject gameObject = new GameObject();
            return gameObject.AddComponent<AudioSource>();
        }
    }
}
