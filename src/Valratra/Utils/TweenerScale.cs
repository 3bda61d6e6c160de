/*
 * Sets the local scale from each curve value by unclamped interpolation from _from to _to: 0.5
 * gives their midpoint, and 1.5 overshoots past _to.
 */
using UnityEngine;

namespace Valratra.Utils
{
    public class TweenerScale : Tweener
    {
        [SerializeField] private Vector3 _from;
        [SerializeField] private Vector3 _to;

        Transform _transform;
    
        void Awake ()
        {
            _transform = this.transform;
        }

        protected override void EvaluateTween(float curveValue)
        {
            _transform.localScale = Vector3.LerpUnclamped(_from, _to, curveValue);
        }
    }
}
