using UnityEngine;

namespace Valratra.ThirdParties.Ads {
	public class AdsFactory {
		/// <summary>
		/// Returns the editor object in the editor, and null on every platform other than iOS and
		/// Android.
		/// </summary>
		public static AdsObject InitAdsObject() {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				return new AdsObjectIOS();
			}
			else if (Application.platform == RuntimePlatform.Android) {
				return new AdsObjectAndroid();
			}
			else if (Application.isEditor) {
				return new AdsObjectEditor();
			}
			else {
				return null;
			}
		}
	}
}
