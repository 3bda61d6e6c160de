using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Valratra.UI
{
	/// <summary>
	/// Raises OnClick from the Button beside it and OnDown as soon as the pointer goes down.
	/// </summary>
	[RequireComponent (typeof(Button))]
	public class ValratraButton : MonoBehaviour, IPointerDownHandler
	{
		public event Action OnClick = delegate { };
		public event Action OnDown = delegate { };

		public Button Button { get { return GetComponent <Button> (); } }

		private void Awake ()
		{
			Button.onClick.AddListener (() => OnClick ());
		}

		public void OnPointerDown (PointerEventData eventData)
		{
			OnDown ();
		}
	}
}
