/*
 * Represents one lane tile that can carry at most one obstacle, one star and one side prop. Each
 * is borrowed from its own singleton pool and parented to this tile so it moves with it. Each Add
 * method does nothing while its slot is filled, and each Remove method hands the object back to
 * its pool and clears the slot, so PathGenerator can clear and refill a tile every time it
 * recycles it.
 */
using UnityEngine;

namespace Valratra.Games.ZigZag
{
    public class PathElement : MonoBehaviour
    {
        private Obstacle _obstacle;
        private Transform _star;
        private Transform _sideProp;

        public bool HasObstacle => _obstacle != null;
        public bool HasStar => _star != null;

        public void AddObstacle()
        {
            if (_obstacle == null)
            {
                _obstacle = ObstaclePool.Instance.GetObstacle();
                _obstacle.Transform.SetParent(this.transform);
                _obstacle.Transform.localPosition = Vector3.zero;
                // Per-obstacle settings are looked up by the obstacle's pool index, so each
                // obstacle type can list its own allowed yaw angles; with none listed it keeps the
                // identity rotation.
                if (Game.Obstacles[_obstacle.PoolIndex].RandomRotations != null && Game.Obstacles[_obstacle.PoolIndex].RandomRotations.Length > 0)
                {
                    // The integer Random.Range excludes its upper bound, so any entry can be
                    // picked; a list of 0, 90 and 180 yields one of those three.
                    int randomRotation = Game.Obstacles[_obstacle.PoolIndex].RandomRotations[Random.Range(0, Game.Obstacles[_obstacle.PoolIndex].RandomRotations.Length)];
                    _obstacle.Transform.localRotation = Quaternion.Euler(0f, randomRotation, 0f);
                }
                else
                {
                    _obstacle.Transform.localRotation = Quaternion.identity;
                }
            }
        }

        public void PlayObstacleAnimation()
        {
            _obstacle.PlayAnimationCustom1();
        }

        public void RemoveObstacle()
        {
            if (_obstacle != null)
            {
                ObstaclePool.Instance.ReleaseObstacle(_obstacle);
                _obstacle = null;
            }
        }

        public void AddStar()
        {
            if (_star == null)
            {
                _star = StarPool.Instance.GetStar();
                _star.SetParent(this.transform);
                _star.localPosition = Vector3.zero;
                _star.localRotation = Quaternion.identity;
            }
        }

        public void RemoveStar()
        {
            if (_star != null)
            {
                StarPool.Instance.ReleaseStar(_star);
                _star = null;
            }
        }

        public void AddSideProp(float x, float y, float a, float s)
        {
            if (_sideProp == null)
            {
                _sideProp = SidePropsPool.Instance.GetSideProp();
                _sideProp.SetParent(this.transform);
                // The first argument sets the local z offset, not x: PathGenerator passes +1 or -1
                // to put the prop beside the tile, and y lifts it.
                _sideProp.localPosition = new Vector3(0f, y, x);
                _sideProp.localRotation = Quaternion.Euler(0f, a, 0f);
                _sideProp.localScale = s * Vector3.one;
            }
        }

        public void RemoveTree()
        {
            if (_sideProp != null)
            {
                SidePropsPool.Instance.ReleaseSideProp(_sideProp);
                _sideProp = null;
            }
        }
    }
}
