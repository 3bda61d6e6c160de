/*
 * Shows only the child at the current index and hides the rest, letting the shop step through
 * heroes left and right with wrap-around. Start shows the hero stored in the save data, and prices
 * and names come from Game.CharactersShopData by the same index.
 */
using Valratra.DesignPatterns;
using UnityEngine;

namespace Valratra.Games.ZigZag
{
    public class PlayerSelection : SingletonMonobehaviour<PlayerSelection>
    {
        private int _indexPlayer;

        /// <summary>
        /// Heroes are the direct children of this object, in hierarchy order.
        /// </summary>
        public int HeroesCount => this.transform.childCount;

        protected override void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            SelectPlayer(SaveDataManager.Instance.CurrentHero);
        }

        public void MoveToLeftPlayer()
        {
            // Stepping left from the first hero wraps to the last; index 0 with 4 children becomes
            // 3.
            _indexPlayer--;
            if (_indexPlayer < 0)
            {
                _indexPlayer = this.transform.childCount - 1;
            }
            UpdateCurrentPlayer();
        }

        public void MoveToRightPlayer()
        {
            _indexPlayer++;
            if (_indexPlayer > this.transform.childCount - 1)
            {
                _indexPlayer = 0;
            }
            UpdateCurrentPlayer();
        }

        public void SelectPlayer(int index)
        {
            // An index outside 0 to childCount minus one leaves every hero hidden.
            _indexPlayer = index;
            UpdateCurrentPlayer();
        }

        public int GetPriceForHero(int index)
        {
            return Game.CharactersShopData[index].Price;
        }

        public string GetNameForHero(int index)
        {
            return Game.CharactersShopData[index].Name;
        }

        private void UpdateCurrentPlayer()
        {
            for (int i = 0; i < this.transform.childCount; i++)
            {
                if (i == _indexPlayer)
                {
                    this.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    this.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }
}
