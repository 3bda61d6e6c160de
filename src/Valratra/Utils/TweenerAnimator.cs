using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valratra.Utils
{	
	/// <summary>
	/// Groups the enabled child Tweeners by tag and reports when every tweener under one tag has
	/// finished.
	/// </summary>
	public class TweenerAnimator : MonoBehaviour
	{
		private Dictionary <int, List <Tweener>> _tweenLists;

		private int _playingCount;
		private List<Tweener> _playingList;
		private Action _onFinishedAction;

		private void Awake ()
		{
			_tweenLists = new Dictionary<int, List<Tweener>> ();
			_tweenLists.Add ((int) TweenerTags.PANEL_OPEN, new List <Tweener> ());
			_tweenLists.Add ((int) TweenerTags.PANEL_CLOSE, new List<Tweener> ());
			_tweenLists.Add ((int) TweenerTags.ACTIONABLE_IN, new List<Tweener> ());
			_tweenLists.Add ((int) TweenerTags.ACTIONABLE_OUT, new List<Tweener> ());
			_tweenLists.Add ((int) TweenerTags.ACTIONABLE_PRESSED, new List<Tweener> ());
			_tweenLists.Add ((int) TweenerTags.ACTIONABLE_RELEASE, new List<Tweener> ());
			_tweenLists.Add ((int) TweenerTags.CUSTOM_1, new List<Tweener> ());

			// Only tweeners with one of the seven tags above are collected; others, such as ALWAYS,
			// are ignored here.
			var tweenerList = GetComponentsInChildren <Tweener> ();

			foreach (var tweener in tweenerList)
			{
				if (tweener.enabled)
				{
					var subList = GetTweenerList (tweener.Tag);

					if (subList != null)
					{
						subList.Add (tweener);
					}
				}
			}
		}

		/// <summary>
		/// tagToPlay must be one of the seven registered tags, since GetTweenerList returns null for
		/// any other.
		/// </summary>
		public void Play (TweenerTags tagToPlay, Action OnFinishedAction = null)
		{
			// An earlier Play still running is stopped, so its tweeners no longer count here.
			Stop ();

			_playingList = GetTweenerList (tagToPlay);
			_onFinishedAction = OnFinishedAction;

			// An empty list finishes at once, so callers always get their callback.
			if (_playingList.Count == 0)
			{
				OnPlayingFinished ();
			}
			else
			{
				foreach (var tweener in _playingList)
				{
					// Counts outstanding tweeners; OnTweenerFinished fires the callback when the
					// count reaches zero.
					_playingCount++;
					tweener.Play (OnTweenerFinished);
				}
			}
		}

		public void Stop ()
		{
			if (_playingList != null)
			{				
				foreach (var tweener in _playingList)
				{
					tweener.Stop ();
				}

				_playingList = null;
			}

			// Stop and End discard the pending callback's trigger by zeroing the count and
			// dropping the list.
			_playingCount = 0;
		}

		public void Reset (TweenerTags tag)
		{
			var list = GetTweenerList (tag);

			foreach (var tweener in list)
			{
				tweener.ResetToFrom ();
			}
		}

		public void End ()
		{
			if (_playingList != null)
			{
				foreach (var tweener in _playingList)
				{
					tweener.End ();
				}

				_playingList = null;
			}

			_playingCount = 0;
		}

		private void OnTweenerFinished ()
		{
			_playingCount--;

			if (_playingCount == 0)
			{
				OnPlayingFinished ();
			}
		}

		private void OnPlayingFinished ()
		{
			// Cleared before the callback, which may Play again.
			_playingList = null;

			if (_onFinishedAction != null)
			{
				_onFinishedAction.Invoke ();
			}
		}

		private List<Tweener> GetTweenerList (TweenerTags tweenerTag)
		{
			if (_tweenLists.ContainsKey ((int)tweenerTag))
			{
				return _tweenLists [(int)tweenerTag];
			}

			return null;
		}
	}
}
