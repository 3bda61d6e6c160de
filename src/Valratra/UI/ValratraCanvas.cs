using UnityEngine;
using Valratra.DesignPatterns;

namespace Valratra.UI
{
	/// <summary>
	/// The scene's canvas, reachable as a singleton.
	/// </summary>
	public class ValratraCanvas<T> : SingletonMonobehaviour<T> where T : MonoBehaviour
	{
	}
}
