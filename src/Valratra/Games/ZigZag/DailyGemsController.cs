/*
 * Runs a timed gem reward. Once the current tier's hours have passed since the last claim, the
 * active view shows, and a click grants that tier's gems, optionally only after a rewarded ad
 * succeeds. A claim advances the tier, records the time, switches to the inactive view with a
 * per-second countdown and persists tier and time through SaveDataManager. Start must run first,
 * since tier and claim time are loaded there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Valratra.UI;
using Valratra.DesignPatterns;

namespace Valratra.Games.ZigZag
{
	public class DailyGemsController : MonoBehaviour
	{
		[SerializeField]
		private List<Tier> Tiers;
		[SerializeField]
		private EnumMode _mode;

		[SerializeField]
		private GameObject _activeGameObject;
		[SerializeField]
		private GameObject _inactiveGameObject;
		[SerializeField]
		private GameObject _animGameObject;
		[SerializeField]
		private ValratraButton _activeButton;

		[SerializeField]
		private Text _gemsActiveText;
		[SerializeField]
		private Text _gemsInactiveText;
		[SerializeField]
		private Text _gemsAnimText;
		[SerializeField]
		private Text _timeText;

		private int _currentTier;
		private System.DateTime _lastClaimDate;

		private WaitForSeconds _timerWait = new WaitForSeconds (1);
		private bool _start;

		private void Start()
		{
			LoadData ();
			_animGameObject.SetActive (false);
			_start = true;
			// Unity calls OnEnable before Start on first activation, when data is not loaded yet.
			// The _start guard skips that call, and this line performs it instead.
			OnEnable ();
		}

		private void OnEnable()
		{
			if (!_start)
				return;
	        
			// Removing before adding keeps repeated enables from stacking handlers on the button.
			_activeButton.OnClick -= OnActiveButtonClick;
			_activeButton.OnClick += OnActiveButtonClick;
			_animGameObject.SetActive (false);

			if (IsRewardActive ())
			{
				SetActive ();
			}
			else
			{
				SetInactive ();
			}

			SetGems ();
		}

		private bool IsRewardActive ()
		{
			return (System.DateTime.Now - _lastClaimDate).TotalHours >= Tiers [_currentTier].Hours;
		}

		private void SetActive ()
		{
			_activeGameObject.SetActive (true);
			_inactiveGameObject.SetActive (false);
			_animGameObject.SetActive (false);
		}

		private void SetInactive ()
		{
			_activeGameObject.SetActive (false);
			_inactiveGameObject.SetActive (true);
			// The coroutine stops if the object is deactivated, and the next OnEnable starts a new
			// one through SetInactive.
			StartCoroutine (CheckTimeCoroutine ());
		}

		private IEnumerator CheckTimeCoroutine ()
		{
			while (!IsRewardActive ())
			{
				System.TimeSpan ts = _lastClaimDate.AddHours (Tiers [_currentTier].Hours) - System.DateTime.Now;
				// Hours come from TotalHours, so waits longer than a day still show, e.g.
				// 30:05:09. With Hours = 24 and 22:30:10 elapsed, this shows 01:29:50.
				_timeText.text = ((int) ts.TotalHours).ToString ("00") + ":" + ts.Minutes.ToString ("00") + ":" + ts.Seconds.ToString ("00");
				yield return _timerWait;
			}

			SetActive ();
		}

		private void OnActiveButtonClick ()
		{
			if (Tiers [_currentTier].ShowAd)
			{
				ThirdPartyManager.OnRewardedFinishedCallback -= OnRewardedCallback;
				ThirdPartyManager.OnRewardedFinishedCallback += OnRewardedCallback;
				SingletonMonobehaviour <ThirdPartyManager>.Instance.Ads.ShowRewarded ();
			}
			else
			{
				GiveReward ();
			}
		}

		private void OnRewardedCallback (bool isSuccess)
		{
			// It is unsubscribed at once so rewarded ads shown elsewhere later do not grant these
			// gems.
			ThirdPartyManager.OnRewardedFinishedCallback -= OnRewardedCallback;

			if (isSuccess)
			{
				GiveReward ();
			}
		}

		private void GiveReward ()
		{
			SingletonMonobehaviour <SaveDataManager>.Instance.Gems += Tiers [_currentTier].Gems;
			_gemsAnimText.text = "+" + Tiers [_currentTier].Gems;
			_animGameObject.SetActive (true);
			// With three tiers, claiming tier 2 moves the index to 3, which then becomes 0 in LOOP
			// mode or stays at 2 in REPEAT_LAST.
			_currentTier++;

			if (_currentTier >= Tiers.Count)
			{
				if (_mode == EnumMode.LOOP)
				{
					_currentTier = 0;
				}
				else
				{
					_currentTier = Tiers.Count - 1;
				}
			}

			_lastClaimDate = System.DateTime.Now;
			SetInactive ();
			SetGems ();
			SaveData ();
		}

		private void SetGems ()
		{
			_gemsActiveText.text = "+" + Tiers [_currentTier].Gems;
			_gemsInactiveText.text = "+" + Tiers [_currentTier].Gems;
		}
         
		private void LoadData ()
		{
			_currentTier = SingletonMonobehaviour<SaveDataManager>.Instance.DailyGemsCurrentTier;
			_lastClaimDate = System.DateTime.FromFileTime(SingletonMonobehaviour<SaveDataManager>.Instance.DailyGemsLastClaimDate);
		}

		private void SaveData ()
		{
			SingletonMonobehaviour <SaveDataManager>.Instance.DailyGemsCurrentTier = _currentTier;
			SingletonMonobehaviour <SaveDataManager>.Instance.DailyGemsLastClaimDate = _lastClaimDate.ToFileTimeUtc ();
			SingletonMonobehaviour <SaveDataManager>.Instance.Save ();
		}

		[System.Serializable]
		public class Tier
		{
			public int Gems;
			public float Hours;
			public bool ShowAd = true;
		}

		public enum EnumMode
		{
			LOOP,
			REPEAT_LAST
		}
	}
}
