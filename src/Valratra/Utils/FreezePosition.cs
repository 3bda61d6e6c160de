/*
 * Holds the chosen world-position axes at the values the object had on Awake.
 */
using UnityEngine;

namespace Valratra.Utils
{
	public class FreezePosition : MonoBehaviour
	{
		[SerializeField]
		private bool _freezeX;
		[SerializeField]
		private bool _freezeY;
		[SerializeField]
		private bool _freezeZ;

		private Vector3 _initialPosition;

		private void Awake()
		{
			_initialPosition = transform.position;
		}

		/// <summary>
		/// LateUpdate runs after every Update, so movement made by other scripts that frame is
		/// undone on the frozen axes.
		/// </summary>
		private void LateUpdate()
		{
			Vector3 newPosition = transform.position;

			if (_freezeX)
			{
				newPosition.x = _initialPosition.x;
			}
			if (_freezeY)
			{
				newPosition.y = _initialPosition.y;
			}
			if (_freezeZ)
			{
				newPosition.z = _initialPosition.z;
			}

			transform.position = newPosition;
		}
	}
}
