using Valratra.DesignPatterns;
using Valratra.Sound;

namespace Valratra.Games.ZigZag
{
    /// <summary>
    /// Plays the game's sounds through SoundManager unless the player muted them.
    /// </summary>
    public class AudioController : SingletonMonobehaviour<AudioController>
    {
        public void PlayButtonSound()
        {
            Play(Sounds.Instance.ButtonClick);
        }

        public void PlayErrorSound()
        {
            Play(Sounds.Instance.Error);
        }

        public void PlayLevelUpSound()
        {
            Play(Sounds.Instance.LevelUp);
        }

        public void ToggleAudio()
        {
            SaveDataManager.Instance.AudioMuted = !SaveDataManager.Instance.AudioMuted;
            SaveDataManager.Instance.Save();
        }

        private void Play(SoundData sound)
        {
            if (!SaveDataManager.Instance.AudioMuted)
            {
                SoundManager.Instance.Play(sound);
            }
        }
    }
}
