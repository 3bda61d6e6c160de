/*
 * Saves and loads one object as JSON text in playerInfo.dat under the persistent data path,
 * returning a new T when the file is absent.
 */
using System.IO;
using UnityEngine;

namespace Valratra.Utils
{
	public static class BinarySerialization
	{
		/// <summary>
		/// The path is built once, when the class is first used.
		/// </summary>
		private static string _storePath = Application.persistentDataPath + "/playerInfo.dat";

		public static T LoadBinary<T> () where T : new()
		{
			if (File.Exists (_storePath))
			{
				string json = File.ReadAllText (_storePath);
				T data = JsonUtility.FromJson<T> (json);

				Debug.Log (JsonUtility.ToJson (data));
				return data;
			}

			return new T ();
		}

		public static void SaveBinary<T> (T data)
		{
			File.WriteAllText (_storePath, JsonUtility.ToJson (data));
		}

		public static void DeleteBinaryFile ()
		{
			if (File.Exists (_storePath))
			{
				File.Delete (_storePath);
			}
		}
	}
}
