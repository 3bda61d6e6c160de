/*
 * Base for UI panels that animate in and out through the TweenerAnimator on the same object, with
 * subclasses supplying the four hooks. Open shows the panel before playing, since tweeners on
 * inactive objects finish at once without animating. Close ends any running tweens, then hides the
 * panel and resets the close tweens only after they finish.
 */
using UnityEngine;
using Valratra.Utils;
using System;

namespace Valratra.UI
{
	[RequireComponent (typeof(TweenerAnimator))]
	public abstract class ValratraPanel : MonoBehaviour
	{
		private TweenerAnimator _tweenerAnimator;

		public event Action OnOpen = delegate { };
		public event Action OnClose = delegate { };

		public State CurrentState { get; private set; }

		public virtual void Open ()
		{
			OnOpen ();
			Show ();
			// Opening is replaced by Open within this same call, so observers see Open straight
			// away.
			CurrentState = State.Opening;
			_tweenerAnimator.Stop ();
			_tweenerAnimator.Play (TweenerTags.PANEL_OPEN);
			CurrentState = State.Open;
			ActivateControls ();
		}

		public virtual void Close ()
		{
			OnClose ();
			DeactivateControls ();
			CurrentState = State.Closing;
			_tweenerAnimator.End ();
			_tweenerAnimator.Play (TweenerTags.PANEL_CLOSE, () =>
			{
				CurrentState = State.Closed;
				_tweenerAnimator.Reset (TweenerTags.PANEL_CLOSE);
				Hide ();
			});
		}

		public void Show ()
		{
			gameObject.SetActive (true);
			ActivatePanel ();
		}

		public void Hide ()
		{
			DeactivatePanel ();
			gameObject.SetActive (false);
		}

		protected abstract void ActivatePanel ();

		protected abstract void ActivateControls ();

		protected abstract void DeactivateControls ();

		protected abstract void DeactivatePanel ();

		protected virtual void Awake ()
		{
			_tweenerAnimator = GetComponent <TweenerAnimator> ();
			CurrentState = State.Closed;
			Hide ();
		}

		public enum State
		{
			Closed,
			Opening,
			Open,
			Closing
		}
	}
}
