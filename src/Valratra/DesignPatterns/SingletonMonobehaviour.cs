using UnityEngine;

namespace Valratra.DesignPatterns
{
    /// <summary>
    /// Component with one scene instance, reachable through Instance once its Awake has run.
    /// Subclasses overriding Awake must call this first.
    /// </summary>
    public class SingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = this as T;
        }
    }
}
