using UnityEngine;

namespace Valratra.Utils
{
    public class TweenerRotation : Tweener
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
            // Each Euler angle is interpolated on its own; unclamped, curve values outside 0..1 overshoot.
            _transform.localEulerAngles = Vector3.LerpUnclamped(_from, _to, curveValue);
        }
    }
}
