/*
 * Sets this object's local position on the line from _from to _to for each curve value passed to
 * EvaluateTween.
 */
using UnityEngine;

namespace Valratra.Utils
{
    public class TweenerPositionLocal : Tweener 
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
            // Unclamped, a curve value of 1.5 overshoots past _to by half the distance from _from.
            _transform.localPosition = Vector3.LerpUnclamped(_from, _to, curveValue);
        }
    }
}
