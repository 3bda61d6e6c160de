/*
 * Pools side prop transforms built from Game.SideProps.Prefab. This object is deactivated in
 * Awake, and released props are parented under it, so they stay hidden while they wait in the
 * pool.
 */
using Valratra.DesignPatterns;
using UnityEngine;

namespace Valratra.Games.ZigZag
{
    public class SidePropsPool : SingletonMonobehaviour<SidePropsPool>
    {
        private Pool<Transform> _sidePropsPool;

        protected override void Awake()
        {
            base.Awake();
            _sidePropsPool = new Pool<Transform>(Game.SideProps.Prefab);
            this.gameObject.SetActive(false);
        }

        public Transform GetSideProp()
        {
            return _sidePropsPool.Get();
        }

        public void ReleaseSideProp(Transform sideProp)
        {
            sideProp.transform.SetParent(this.transform);
            _sidePropsPool.Release(sideProp);
        }
    }
}
