/*
 * Tweens only the alpha of this object's Graphic, unclamped, between _from and _to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valratra.Utils
{
	public class TweenerGraphicAlfa : Tweener
	{
		[SerializeField]
		private float _from;
		[SerializeField]
		private float _to;

		private Graphic _graphic;
		private Color _color;

		private void Awake ()
		{
			_graphic = GetComponent<Graphic> ();
		}

		protected override void EvaluateTween (float curveValue)
		{
			// The current colour is read each time so RGB values set elsewhere are kept.
			_color = _graphic.color;
			_color.a = Mathf.LerpUnclamped (_from, _to, curveValue);
			_graphic.color = _color;
		}
	}
}
