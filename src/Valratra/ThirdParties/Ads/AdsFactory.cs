using UnityEngine;

namespace Valratra.ThirdParties.Ads {
	public class AdsFactory {
		/// <summary>
		/// Returns null on every platform other than iOS and Android, including the editor.
		/// </summary>
		public static AdsObject InitAdsObject() {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				return new AdsObjectIOS();
			}
			else if (Application.platform == RuntimePlatform.Android) {
				return new AdsObjectAndroid();
			}
			else {
				return null;
			}
		}
	}
}
