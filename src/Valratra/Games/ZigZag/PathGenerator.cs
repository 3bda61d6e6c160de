/*
 * Builds a ring of path pieces around the z axis and spins the ring so the pieces roll under the
 * player. Each piece is a pivot holding one tile per lane. When the front piece's angle enters a
 * set range, Update turns it by the full ring span, moves it to the back of the list and refills
 * its obstacles, stars and side props through UpdateObstaclesInPathPiece. The nested
 * ObstaclePlacement picks difficulty settings from how many pieces have been placed, and a
 * free-lane counter keeps a walkable lane open. Game events start the spin with an eased
 * acceleration, stop it, or lay the ring back out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Valratra.Games.ZigZag
{
    public class PathGenerator : MonoBehaviour
    {
        /// <summary>
        /// Counts pieces since the free lane last changed and is compared against
        /// _nextFreeLaneChange.
        /// </summary>
        private int _unchangedFreeLaneCounter;
        /// <summary>
        /// Cycles from 0 up to Game.SideProps.Separation minus one; side props go on pieces where
        /// it is zero.
        /// </summary>
        private int _sidePropsCounter;

        [SerializeField] private int _numPaths;
        [SerializeField] private float _pathElementWidth = 1f;
        [SerializeField] private float _radius;
        [SerializeField] private float _maxRotationSpeed;
        [SerializeField] private float _currentRotationSpeed;
        [SerializeField] private AnimationCurve _accelerationCurve;
        [SerializeField] private float _accelerationDuration;

        private float _angleBetweenElements;
        /// <summary>
        /// Rotation that moves a recycled pivot to just past the last one in the ring; after reset
        /// it equals _angleBetweenElements times _numPaths.
        /// </summary>
        private float _angleOffsetToEnd;

        /// <summary>
        /// Pieces filled since the last reset; it selects the difficulty stage and keeps the first
        /// pieces free of obstacles and stars.
        /// </summary>
        private int _pathPiecesPlaced;
        /// <summary>
        /// Lane index 0, 1 or 2 that is kept clear of obstacles; 1 is the middle lane.
        /// </summary>
        private int _freeLane = 1;
        private int _nextFreeLaneChange = 10;
        private ObstaclePlacement _obstaclePlacement = new ObstaclePlacement();

        /// <summary>
        /// Raised once per recycled piece; ScoreManager adds a point for each call during a run.
        /// </summary>
        public static event Action OnPathRotatedToEnd = () => { };

        private List<Transform> _pathPieces = new List<Transform>();

        private void Awake()
        {
            // Lifting the generator by the radius, with tiles placed that far below their pivots,
            // puts the bottom of the ring near world height zero.
            this.transform.position = new Vector3(0f, _radius, 0f);
            _angleBetweenElements = CalculateAngleBetweenElements();
            // _pathPieces must be filled here, because Start calls OnResetGame, which indexes into
            // it.
            InstantiateInitialElements();
        }

        private void Start()
        {
            OnResetGame();
            GameManager.OnStartGame += OnStartGame;
            GameManager.OnEndGame += OnEndGame;
            GameManager.OnContinueGame += OnContinueGame;
            GameManager.OnResetGame += OnResetGame;
        }

        private void Update()
        {
            this.transform.Rotate(0f, 0f, _currentRotationSpeed * Time.deltaTime);

            // Pieces stay in ring order, so only the front one is checked. A world z angle between
            // 180 and 355 degrees marks it for recycling, and the loop can recycle several pieces
            // in one fast frame.
            while (_pathPieces[0].eulerAngles.z > 180f && _pathPieces[0].eulerAngles.z < 355f)
            {
                Transform p = _pathPieces[0];
                RotatePathElementToTheEnd(p);
                UpdateObstaclesInPathPiece(p);
                _pathPieces.RemoveAt(0);
                _pathPieces.Add(p);
            }
        }


        private void OnStartGame()
        {
            // AccelerateCoroutine overwrites this on its first step with the curve's start value,
            // so the speed then ramps up over _accelerationDuration.
            _currentRotationSpeed = _maxRotationSpeed;
            StopAllCoroutines();
            StartCoroutine(AccelerateCoroutine());
        }

        private void OnEndGame()
        {
            StopAllCoroutines();
            _currentRotationSpeed = 0f;
        }

        private void OnContinueGame()
        {
        }

        private void OnResetGame()
        {
            this.transform.localRotation = Quaternion.identity;
            _currentRotationSpeed = 0f;
            _pathPiecesPlaced = 0;
            _nextFreeLaneChange = 10;
            _freeLane = 1;
            _unchangedFreeLaneCounter = 0;
            _angleOffsetToEnd = 0f;
            int i = 0;
            while (i < _numPaths)
            {
                Transform p = _pathPieces[i];
                p.localRotation = Quaternion.identity;
                // Fans the pivots out evenly; with an 11.4 degree step, the pivot at i = 2 sits at
                // 22.8 degrees.
                p.Rotate(0f, 0f, _angleBetweenElements * i, Space.Self);
                UpdateObstaclesInPathPiece(p);
                i++;
            }
            // After the loop i equals _numPaths, so the offset spans the whole ring: 30 pieces at
            // 11.4 degrees give about 343 degrees.
            _angleOffsetToEnd = _angleBetweenElements * i;
        }

        private void InstantiateInitialElements()
        {
            // One tile per lane prefab; the lane indices used later follow the child order of
            // these tiles.
            int numElementsInPath = Game.Path.Prefabs.Count;
            for (int i = 0; i < _numPaths; i++)
            {
                GameObject p = new GameObject("PathPivot_" + i);
                p.transform.parent = this.transform;
                p.transform.localPosition = Vector3.zero;

                for (int e = 0; e < numElementsInPath; e++)
                {
                    PathElement t = Instantiate(
                        Game.Path.Prefabs[e],
                        Vector3.zero,
                        Quaternion.identity,
                        p.transform);
                    // Tiles sit below the pivot by the radius plus a random extra and are spread
                    // along z around zero; three prefabs of width 1 land at z = -1, 0 and 1.
                    t.transform.localPosition = new Vector3(
                        0f,
                        -_radius - UnityEngine.Random.Range(0f, Game.Path.RadiusVariation),
                        _pathElementWidth * (e - (numElementsInPath - 1) / 2f));
                }
                _pathPieces.Add(p.transform);
            }
        }

        private float CalculateAngleBetweenElements()
        {
            // This is the angle spanned by a chord one element wide at the given radius; width 1
            // and radius 5 give 2 * atan(0.1), about 11.4 degrees.
            return 2f * Mathf.Rad2Deg * Mathf.Atan((_pathElementWidth / 2f) / _radius);
        }

        private void RotatePathElementToTheEnd(Transform t)
        {
            t.Rotate(0f, 0f, _angleOffsetToEnd);
            OnPathRotatedToEnd.Invoke();
        }

        private void UpdateObstaclesInPathPiece(Transform t)
        {
            _obstaclePlacement.Update(_pathPiecesPlaced);
            PathElement[] paths = t.GetComponentsInChildren<PathElement>();

            foreach (PathElement p in paths)
            {
                p.RemoveObstacle();
                p.RemoveStar();
                p.RemoveTree();
            }

            // Kept so that the piece where the free lane switches leaves both the old and the new
            // lane clear, giving the player a path across.
            int previousFreeLane = _freeLane;
            if (_unchangedFreeLaneCounter >= _nextFreeLaneChange)
            {
                _unchangedFreeLaneCounter = 0;
                _nextFreeLaneChange = _obstaclePlacement.GetNextFreeLaneChange();
                // The free lane only moves between the middle and one side, never straight from
                // one side to the other.
                if (_freeLane == 1)
                {
                    _freeLane = UnityEngine.Random.Range(0f, 1f) < 0.5f ? 0 : 2;
                }
                else
                {
                    _freeLane = 1;
                }
            }

            for (int index = 0; index < paths.Length; index++)
            {
                PathElement p = paths[index];
                // The first piece placed never gets an obstacle; a star is only tried on tiles
                // left without one.
                if (_freeLane != index && previousFreeLane != index && _obstaclePlacement.ShouldPlaceObstacle() && _pathPiecesPlaced > 0)
                {
                    p.AddObstacle();
                }
                else if (ShouldPlaceStar())
                {
                    p.AddStar();
                }

                if (index == 0 || index == 2)
                {
                    // With a positive separation, both side tiles of every Separation-th piece get
                    // a prop; separation 3 gives pieces 0, 3 and 6. With zero separation, each
                    // side rolls against Game.SideProps.Probability.
                    if ((Game.SideProps.Separation > 0 && _sidePropsCounter == 0) ||
                        (Game.SideProps.Separation == 0 && UnityEngine.Random.Range(0f, 1f) < Game.SideProps.Probability))
                    {
                        bool right = index == 2;
                        p.AddSideProp(
                            right ? 1f : -1f,
                            UnityEngine.Random.Range(Game.SideProps.PosYRange.x, Game.SideProps.PosYRange.y),
                            right ? 0f : 180f,
                            UnityEngine.Random.Range(Game.SideProps.ScaleRange.x, Game.SideProps.ScaleRange.y));
                    }
                }
            }

            if (Game.SideProps.Separation > 0)
            {
                _sidePropsCounter++;
                if (_sidePropsCounter >= Game.SideProps.Separation)
                {
                    _sidePropsCounter = 0;
                }
            }

            _unchangedFreeLaneCounter++;
            _pathPiecesPlaced++;
        }

        private bool ShouldPlaceStar()
        {
            // Stars never appear on the first two pieces after a reset; after that, each free tile
            // has a 10 percent chance.
            if (_pathPiecesPlaced < 2) return false;
            return UnityEngine.Random.Range(0f, 1f) < 0.1f;
        }

        private IEnumerator AccelerateCoroutine()
        {
            float timer = 0f;
            while (timer < _accelerationDuration)
            {
                // Progress from 0 to 1 runs through the curve to a speed between 0 and the
                // maximum. After the loop the speed is pinned to the maximum, which also covers a
                // zero duration.
                float t = timer / _accelerationDuration;
                _currentRotationSpeed = Mathf.Lerp(0f, _maxRotationSpeed, _accelerationCurve.Evaluate(t));
                timer += Time.deltaTime;
                yield return null;
            }
            _currentRotationSpeed = _maxRotationSpeed;
        }

        private class ObstaclePlacement
        {
            public int MinLaneChange;
            public int MaxLaneChange;
            public float ObstacleProb;

            public void Update(int totalProgress)
            {
                // Progress wraps every 1000 pieces, so the stage table repeats; piece 1234 uses
                // the stage for 234.
                int relProgress = totalProgress % 1000;
                if (relProgress < 10)
                {
                    // Each stage sets the range of pieces between free-lane changes and the chance
                    // that a non-free tile gets an obstacle.
                    Setup(10, 10, 0.7f);
                }
                else if (relProgress < 50)
                {
                    Setup(3, 7, 0.1f);
                }
                else if (relProgress < 100)
                {
                    Setup(5, 7, 0.3f);
                }
                else if (relProgress < 200)
                {
                    Setup(2, 8, 0.6f);
                }
                else if (relProgress < 300)
                {
                    Setup(3, 5, 0.5f);
                }
                else if (relProgress < 400)
                {
                    Setup(3, 4, 0.7f);
                }
                else if (relProgress < 500)
                {
                    Setup(3, 6, 0.2f);
                }
                else if (relProgress < 600)
                {
                    Setup(6, 8, 0.4f);
                }
                else if (relProgress < 700)
                {
                    Setup(4, 4, 0.5f);
                }
                else if (relProgress < 800)
                {
                    Setup(3, 5, 0.5f);
                }
                else if (relProgress < 900)
                {
                    Setup(5, 5, 0.7f);
                }
                else if (relProgress < 950)
                {
                    Setup(2, 2, 0.9f);
                }
                else if (relProgress < 1000)
                {
                    Setup(5, 5, 0.1f);
                }
            }

            public int GetNextFreeLaneChange()
            {
                // The integer Random.Range excludes its maximum, hence the +1; Setup(3, 7, ...)
                // yields 3 to 7 pieces.
                return UnityEngine.Random.Range(MinLaneChange, MaxLaneChange + 1);
            }

            public bool ShouldPlaceObstacle()
            {
                return UnityEngine.Random.Range(0f, 1f) < ObstacleProb;
            }

            private void Setup(int minLaneChange, int maxLaneChange, float obstacleProb)
            {
                MinLaneChange = minLaneChange;
                MaxLaneChange = maxLaneChange;
                ObstacleProb = obstacleProb;
            }
        }
    }
}
