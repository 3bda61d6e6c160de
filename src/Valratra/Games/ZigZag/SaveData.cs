/*
 * Serializable record of the player's saved progress: scores, gems, hero choice and purchases,
 * audio setting and daily gem claim state.
 */
using System.Collections.Generic;

namespace Valratra.Games.ZigZag
{
    [System.Serializable]
    public class SaveData
    {
        public int HighestScore;
        public int Gems;
        public int CurrentHero;
        public bool AudioMuted;
        public bool NoAdsBought;
        public List<bool> BoughtHeroes;
        public int DailyGemsCurrentTier;
        public long DailyGemsLastClaimDate;
    }
}
