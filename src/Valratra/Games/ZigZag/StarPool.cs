/*
 * Hands out star transforms from a pool built on the star prefab. Released stars are parented back
 * under this object before they return to the pool.
 */
using UnityEngine;

using Valratra.DesignPatterns;

namespace Valratra.Games.ZigZag {
    public class StarPool : SingletonMonobehaviour<StarPool> {
        Pool<Transform> _starsPool;

        [SerializeField]
        Transform _starPrefab;

        protected override void Awake() {
            base.Awake();
            _starsPool = new Pool<Transform>(_starPrefab);
            gameObject.SetActive(false);
        }

        public Transform GetStar() {
            return _starsPool.Get();
        }

        public void ReleaseStar(Transform star) {
            // This object is deactivated in Awake, so a star parented here stays inactive in the
            // hierarchy until it is taken out again.
            star.transform.SetParent(transform);
            _starsPool.Release(star);
        }
    }
}
