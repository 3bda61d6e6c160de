/*
 * Base for time-driven tweens. A coroutine waits _delay, then passes the curve's value for the
 * elapsed fraction of _duration to EvaluateTween each frame, ending with EvaluateTween(1) and the
 * callback. Stop and End snap to the start or end value.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Valratra.Utils
{
	public abstract class Tweener : MonoBehaviour
	{
		[SerializeField]
		private TweenerTags _tag;
		[SerializeField]
		private float _delay;
		[SerializeField]
		private float _duration;
		[SerializeField]
		private AnimationCurve _animationCurve;
		[SerializeField]
		private bool _loop;

		private Coroutine _playAnimationCoroutine;

		public TweenerTags Tag { get { return _tag; } set { _tag = value; } }

		private void OnEnable ()
		{
			if (_tag == TweenerTags.ALWAYS)
			{
				Play ();
			}
		}

		public void Play (Action OnFinishedAction = null)
		{
			Stop ();

			if (gameObject.activeInHierarchy)
			{
				_playAnimationCoroutine = StartCoroutine (PlayAnimationCoroutine (OnFinishedAction));
			}
			else if (OnFinishedAction != null)
			{
				OnFinishedAction ();
			}
		}

		public void Stop ()
		{
			if (_playAnimationCoroutine != null)
			{
				StopCoroutine (_playAnimationCoroutine);
			}

			EvaluateTween (0);
		}

		public void ResetToFrom ()
		{
			EvaluateTween (0);
		}

		public void End ()
		{
			if (_playAnimationCoroutine != null)
			{
				StopCoroutine (_playAnimationCoroutine);
			}

			EvaluateTween (1);
		}

		private IEnumerator PlayAnimationCoroutine (Action OnFinishedAction)
		{
			float timer = 0;

			while (timer < _delay)
			{
				timer += Time.deltaTime;
				yield return null;
			}

			// Overshoot carries over: a delay of 0.5 with frames of 0.3 and 0.3 leaves timer at
			// 0.6, so the tween starts 0.1 in.
			timer -= _delay;

			do
			{
				while (timer < _duration)
				{
					EvaluateTween (_animationCurve.Evaluate (timer / _duration));

					timer += Time.deltaTime;
					yield return null;
				}

				timer -= _duration;
			}
			while (_loop && _duration > 0);

			EvaluateTween (1);

			if (OnFinishedAction != null)
			{
				OnFinishedAction ();
			}
		}

		protected abstract void EvaluateTween (float curveValue);
	}
}
