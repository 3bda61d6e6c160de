/*
 * Pooled obstacle component that caches its Transform and can play a one-shot tween that resets
 * itself when it finishes.
 */
using UnityEngine;
using Valratra.Utils;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class Obstacle : MonoBehaviour
    {
        /// <summary>
        /// Set by ObstaclePool.GetObstacle and read by ReleaseObstacle to return this object to the
        /// pool it came from.
        /// </summary>
        public int PoolIndex;

        [HideInInspector]
        public Transform Transform;

        public TweenerAnimator TweenerAnimator;

        void Awake()
        {
            Transform = transform;
        }

        public void PlayAnimationCustom1()
        {
            TweenerAnimator.Play(TweenerTags.CUSTOM_1, () => { TweenerAnimator.Reset(TweenerTags.CUSTOM_1); });
        }
    }
}
