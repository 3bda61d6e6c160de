/*
 * Stores one object as encrypted JSON in PlayerPrefs under the app identifier, returning a new T
 * when nothing is saved.
 */
using UnityEngine;

namespace Valratra.Utils
{
	public class JsonSerialization
	{
		public static T LoadJSON<T> () where T : new ()
		{
			if (PlayerPrefs.HasKey (Application.identifier))
			{
				string loadString = PlayerPrefs.GetString (Application.identifier);
				loadString = EncryptionHelper.Decrypt (loadString);
				return JsonUtility.FromJson<T> (loadString);
			}

			return new T ();
		}

		public static void SaveJSON<T> (T data)
		{
			string jsonString = EncryptionHelper.Encrypt (JsonUtility.ToJson (data));
			PlayerPrefs.SetString (Application.identifier, jsonString);
			PlayerPrefs.Save ();
		}

		public static void DeleteJSON ()
		{
			// DeleteAll clears every PlayerPrefs key, not only the one used here.
			PlayerPrefs.DeleteAll ();
		}
	}
}
