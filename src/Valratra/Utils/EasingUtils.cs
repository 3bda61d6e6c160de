/*
 * Eases a value wrapped into one cycle; only Linear is handled, and other modes yield 0.
 */
using UnityEngine;

namespace Valratra.Utils
{
	public static class EasingUtils
	{
		public static float Evaluate (float t, Easing easing)
		{
			// 1.25 becomes 0.25 and 1 becomes 0, while a negative t keeps its sign.
			t %= 1;

			switch (easing)
			{
				case Easing.Linear:
					return t;
				default:
					return 0;
			}
		}
	}
}
