using Valratra.DesignPatterns;

namespace Valratra.Games.ZigZag
{
    public class AchievementsManager : SingletonMonobehaviour<AchievementsManager>
    {
        /// <summary>
        /// Unlocks the all-characters achievement once every hero is owned.
        /// </summary>
        public void CheckAllHeroesAchievement()
        {
            if (SaveDataManager.Instance.BoughtHeroes.TrueForAll(bought => bought))
            {
                ThirdPartyManager.Instance.GameServices.UnlockAllCharactersAchievement();
            }
        }
    }
}
