/*
 * Tweens the anchored position of a RectTransform, which must be present. The z of _from and _to
 * is dropped because anchoredPosition is 2D.
 */
using UnityEngine;

namespace Valratra.Utils
{
	public class TweenerPositionAnchored : Tweener
	{
		[SerializeField]
		private Vector3 _from;
		[SerializeField]
		private Vector3 _to;

		private RectTransform _rectTransform;
        
		private void Awake()
		{
			_rectTransform = transform as RectTransform;
		}

		protected override void EvaluateTween (float curveValue)
		{
			_rectTransform.anchoredPosition = Vector3.LerpUnclamped (_from, _to, curveValue);
		}
	}
}
