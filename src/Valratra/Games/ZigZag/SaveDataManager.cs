using System;
using System.Collections.Generic;
using Valratra.DesignPatterns;
using Valratra.Utils;

namespace Valratra.Games.ZigZag
{
    /// <summary>
    /// Holds the player's SaveData, loaded in Awake. Save writes it at once; everything is also
    /// saved when the application quits.
    /// </summary>
    public class SaveDataManager : SingletonMonobehaviour<SaveDataManager>
    {
        public static event Action OnGemsChange = delegate { };

        private SaveData _saveData;

        public int HighestScore { get { return _saveData.HighestScore; } set { _saveData.HighestScore = value; } }

        public int Gems
        {
            get { return _saveData.Gems; }
            set
            {
                _saveData.Gems = value;
                OnGemsChange();
            }
        }

        public int CurrentHero { get { return _saveData.CurrentHero; } set { _saveData.CurrentHero = value; } }
        public bool AudioMuted { get { return _saveData.AudioMuted; } set { _saveData.AudioMuted = value; } }
        public bool NoAdsBought { get { return _saveData.NoAdsBought; } set { _saveData.NoAdsBought = value; } }
        public List<bool> BoughtHeroes { get { return _saveData.BoughtHeroes; } }
        public int DailyGemsCurrentTier { get { return _saveData.DailyGemsCurrentTier; } set { _saveData.DailyGemsCurrentTier = value; } }
        public long DailyGemsLastClaimDate { get { return _saveData.DailyGemsLastClaimDate; } set { _saveData.DailyGemsLastClaimDate = value; } }

        protected override void Awake()
        {
            base.Awake();

            _saveData = JsonSerialization.LoadJSON<SaveData>();

            // One entry per hero in the shop; the first hero is owned from the start.
            if (_saveData.BoughtHeroes == null)
            {
                _saveData.BoughtHeroes = new List<bool>();
            }
            while (_saveData.BoughtHeroes.Count < Game.CharactersShopData.Count)
            {
                _saveData.BoughtHeroes.Add(false);
            }
            _saveData.BoughtHeroes[0] = true;
        }

        public void Save()
        {
            JsonSerialization.SaveJSON(_saveData);
        }

        private void OnApplicationQuit()
        {
            Save();
        }
    }
}
