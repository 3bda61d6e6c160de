using System.Collections.Generic;
using UnityEngine;

namespace Valratra.DesignPatterns
{
    /// <summary>
    /// Hands back released items before instantiating new copies of the prefab.
    /// </summary>
    public class Pool<T> where T : Component
    {
        private T _prefab;
        private Stack<T> _released = new Stack<T>();

        public Pool(T prefab)
        {
            _prefab = prefab;
        }

        public T Get()
        {
            if (_released.Count > 0)
            {
                return _released.Pop();
            }

            return Object.Instantiate(_prefab);
        }

        public void Release(T item)
        {
            _released.Push(item);
        }
    }
}
