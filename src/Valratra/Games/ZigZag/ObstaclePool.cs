/*
 * Keeps one object pool per configured obstacle type and hands out obstacles chosen at random by
 * weight. Awake builds the pools in Game.Obstacles order and sums the weights. GetObstacle draws a
 * number in that range and walks the running totals. ReleaseObstacle reparents the object here and
 * returns it to its pool by PoolIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using Valratra.DesignPatterns;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class ObstaclePool : SingletonMonobehaviour<ObstaclePool>
    {
        private float MaxProbability = 0;

        private List<Pool<Obstacle>> _obstaclesPools;

        protected override void Awake()
        {
            base.Awake();

            _obstaclesPools = new List<Pool<Obstacle>>();

            foreach (Game.ObstacleDef obstacle in Game.Obstacles)
            {
                _obstaclesPools.Add(new Pool<Obstacle>(obstacle.Prefab));
                MaxProbability += obstacle.Probability;
            }

            // The pool's own object is deactivated, so obstacles reparented to it on release are
            // hidden as well.
            gameObject.SetActive(false);
        }

        /* ------------------------------ getters ------------------------------ */

        public Obstacle GetObstacle()
        {
            // Example with weights 1 and 3: the total is 4. A draw of 2.5 passes the first running
            // total of 1 and stops at 4, so an obstacle from pool 1 is returned.
            float aux = Random.Range(0.0f, MaxProbability);

            float acc = 0;
            for (int i = 0; i < Game.Obstacles.Count; i++)
            {
                acc += Game.Obstacles[i].Probability;

                if (aux <= acc)
                {
                    Obstacle obstacle = _obstaclesPools[i].Get();
                    obstacle.PoolIndex = i;
                    return obstacle;
                }
            }

            return null;
        }

        /* ------------------------------ setters ------------------------------ */

        public void ReleaseObstacle(Obstacle obstacle)
        {
            obstacle.Transform.SetParent(transform);
            _obstaclesPools[obstacle.PoolIndex].Release(obstacle);
        }
    }
}
