/*
 * Tweens the whole colour of this object's Graphic, alpha included, without clamping, so
 * overshooting curves go past either end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valratra.Utils
{
	public class TweenerGraphicColor : Tweener
	{
		[SerializeField]
		private Color _from;
		[SerializeField]
		private Color _to;

		private Graphic _graphic;

		private void Awake ()
		{
			_graphic = GetComponent<Graphic> ();
		}

		protected override void EvaluateTween (float curveValue)
		{
			_graphic.color = Color.LerpUnclamped (_from, _to, curveValue);
		}
	}
}
