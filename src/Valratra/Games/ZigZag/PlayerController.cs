/*
 * Moves the player between three lanes, checks what lies under it, and plays the crash and
 * shop-turn animations. Input handlers are registered only during an active run. Each starts a
 * sideways move and a tilt, held in separate coroutine handles so a new input replaces the running
 * one. While moving, Update casts a ray down each frame: a nearby obstacle starts the crash fall
 * and raises OnCrashing, and a star adds a gem. Game events toggle input and movement, and reset
 * restores the transform saved in Awake.
 */
using System.Collections;
using System;
using UnityEngine;
using Valratra.DesignPatterns;

namespace Valratra.Games.ZigZag
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private float _changeLaneDuration = 0.2f;
        [SerializeField] private float _changeLaneRotDuration = 0.2f;

        private RaycastHit[] _raycastHits;
        private Coroutine _rotateCoroutine;

        private Vector3 _initialPosition;
        private Quaternion _initialRotation;
        private Vector3 _initialScale;

        /// <summary>
        /// Lane -1, 0 or 1, where 0 is the starting lane; each lane is one unit along world z.
        /// </summary>
        private int _currentLane;

        [SerializeField] private AnimationCurve _changeLaneAnimationCurve;
        [SerializeField] private AnimationCurve _changeLaneRotAnimationCurve;
        private Coroutine _GoToLaneCoroutine;
        private Coroutine _GoToLaneRotCoroutine;
        [SerializeField] private AnimationCurve _rotationAnimationCurve;

        private bool _moving;

        public event Action OnCrashing = () => { };
        public event Action OnChangeLane = () => { };

        private void Awake()
        {
            _initialPosition = this.transform.localPosition;
            _initialRotation = this.transform.localRotation;
            _initialScale = this.transform.localScale;
            OnResetGame();
        }

        private void Start()
        {
            GameManager.OnStartGame += OnStartGame;
            GameManager.OnEndGame += OnEndGame;
            GameManager.OnContinueGame += OnContinueGame;
            GameManager.OnResetGame += OnResetGame;
            SingletonMonobehaviour<GameCanvas>.Instance.PanelShop.OnOpen += OnPanelShopOpen;
            SingletonMonobehaviour<GameCanvas>.Instance.PanelShop.OnClose += OnPanelShopClose;
        }

        private void Update()
        {
            if (_moving)
            {
                // A ray of length 1 straight down from the player finds the tiles it stands on.
                _raycastHits = Physics.RaycastAll(new Ray(this.transform.position, Vector3.down), 1f);
                foreach (RaycastHit hit in _raycastHits)
                {
                    PathElement t = hit.collider.GetComponent<PathElement>();
                    if (t != null)
                    {
                        if (t.HasObstacle)
                        {
                            // The tile's centre must be within 0.5 units, compared as squared
                            // distances, so an obstacle on a neighbouring lane one unit away is
                            // not hit.
                            if (Vector3.SqrMagnitude(t.transform.position - this.transform.position) <= 0.5f * 0.5f)
                            {
                                // Stops lane moves, tilts and shop turns so they do not fight the
                                // fall animation.
                                StopAllCoroutines();
                                OnCrashing.Invoke();
                                t.PlayObstacleAnimation();
                                // Which side of the obstacle the player is on picks the direction
                                // of the fall.
                                StartCoroutine(ObstacleFallCoroutine(this.transform.position.z > t.transform.position.z));
                            }
                        }
                        else if (t.HasStar)
                        {
                            SingletonMonobehaviour<SaveDataManager>.Instance.Gems++;
                            t.RemoveStar();
                        }
                    }
                }
            }
        }

        private void OnStartGame()
        {
            InputManager.OnInputLeft += OnInputLeftHandler;
            InputManager.OnInputRight += OnInputRightHandler;
            _moving = true;
        }

        private void OnEndGame()
        {
            // Removing a handler that is not registered does nothing for a C# event, so end and
            // reset can both unsubscribe.
            InputManager.OnInputLeft -= OnInputLeftHandler;
            InputManager.OnInputRight -= OnInputRightHandler;
            _moving = false;
        }

        private void OnContinueGame()
        {
            InputManager.OnInputLeft += OnInputLeftHandler;
            InputManager.OnInputRight += OnInputRightHandler;
            // Halts the crash fall before play resumes.
            StopAllCoroutines();
            _moving = true;
        }

        private void OnResetGame()
        {
            StopAllCoroutines();
            this.transform.localPosition = _initialPosition;
            this.transform.localRotation = _initialRotation;
            this.transform.localScale = _initialScale;
            _currentLane = 0;
            InputManager.OnInputLeft -= OnInputLeftHandler;
            InputManager.OnInputRight -= OnInputRightHandler;
            _moving = false;
        }

        private void OnInputLeftHandler()
        {
            // Left input raises the lane index, moving toward +z, and right input lowers it.
            GoToLane(_currentLane + 1);
        }
        private void OnInputRightHandler()
        {
            GoToLane(_currentLane - 1);
        }

        private void GoToLane(int lane)
        {
            // The lane is clamped to -1..1, but the tilt compares the unclamped target, so
            // pressing toward an edge still tilts while the position stays put. For example, at
            // lane 1 a left input targets 2, which clamps to 1, and since 2 is not below 1 the
            // tilt uses the negative angle.
            int clampedLane = Mathf.Clamp(lane, -1, 1);
            if (_GoToLaneCoroutine != null) StopCoroutine(_GoToLaneCoroutine);
            _GoToLaneCoroutine = StartCoroutine(GoToLaneCoroutine(clampedLane));
            if (_GoToLaneRotCoroutine != null) StopCoroutine(_GoToLaneRotCoroutine);
            _GoToLaneRotCoroutine = StartCoroutine(GoToLaneRotCoroutine(lane < _currentLane));
            // Updated only after both coroutines start, so the comparison above uses the lane from
            // before this input.
            _currentLane = clampedLane;
        }

        private IEnumerator GoToLaneCoroutine(int lane)
        {
            Vector3 fromPos = this.transform.position;
            // Each move starts from wherever the player is, so an interrupted move continues from
            // mid-way.
            Vector3 toPos = _initialPosition + Vector3.forward * lane;
            float timer = 0f;
            float duration = _changeLaneDuration;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                float t = timer / duration;
                // LerpUnclamped lets a curve that overshoots 1 carry the player past the lane and
                // back.
                this.transform.position = Vector3.LerpUnclamped(fromPos, toPos, _changeLaneAnimationCurve.Evaluate(t));
                yield return null;
            }
            this.transform.position = toPos;
        }

        private IEnumerator GoToLaneRotCoroutine(bool left)
        {
            Quaternion fromRot = this.transform.localRotation;
            Quaternion toRot = left ? Quaternion.Euler(0f, Game.Path.ChangeLaneMaxAngle, 0f) : Quaternion.Euler(0f, -Game.Path.ChangeLaneMaxAngle, 0f);
            float timer = 0f;
            // Each half of the tilt gets half the configured time: first out to
            // ±ChangeLaneMaxAngle, then back to the starting rotation.
            float duration = _changeLaneRotDuration / 2f;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                float t = timer / duration;
                this.transform.rotation = Quaternion.LerpUnclamped(fromRot, toRot, _changeLaneRotAnimationCurve.Evaluate(t));
                yield return null;
            }

            timer = 0f;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                float t = timer / duration;
                this.transform.rotation = Quaternion.LerpUnclamped(toRot, _initialRotation, _changeLaneRotAnimationCurve.Evaluate(t));
                yield return null;
            }
            this.transform.localRotation = _initialRotation;
        }

		private void OnPanelShopOpen()
        {
            RotateTo(90f);
        }

        private void OnPanelShopClose()
        {
            RotateTo(0f);
        }

        private void RotateTo(float to)
        {
            if (_rotateCoroutine != null) StopCoroutine(_rotateCoroutine);
            // Starts from the current y angle, so closing the shop mid-turn eases back from where
            // the player is.
            _rotateCoroutine = StartCoroutine(RotateCoroutine(this.transform.eulerAngles.y, to));
        }

        private IEnumerator RotateCoroutine(float from, float to)
        {
            float timer = 0f;
            float duration = 1f;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                float t = timer / duration;
                this.transform.eulerAngles = new Vector3(0f, Mathf.Lerp(from, to, _rotationAnimationCurve.Evaluate(t)), 0f);
                yield return null;
            }
            this.transform.eulerAngles = new Vector3(0f, to, 0f);
        }

        private IEnumerator ObstacleFallCoroutine(bool left)
        {
            float maxHeight = 2.5f;
            float initHeight = this.transform.localPosition.y;
            float timer = 0f;
            float duration = 2f;
            while (timer < duration)
            {
                float t = timer / duration;
                Vector3 localPosition = this.transform.localPosition;
                // The curve gets 2t, so the height peaks 2.5 above the start at t = 0.25 and is
                // back at the start at t = 0.5. It then keeps dropping, reaching 7.5 below the
                // start at t = 0.75.
                localPosition.y = initHeight + maxHeight * Mathf.LerpUnclamped(0f, 1f, GetParabolicThrowY(t * 2f));
                // Meanwhile the player drifts along -x at 0.5 units per second and along z at 1.5
                // units per second, spinning a full turn over the two seconds.
                localPosition.x -= Time.deltaTime * 0.5f;
                if (left)
                {
                    localPosition.z += Time.deltaTime * 1.5f;
                }
                else
                {
                    localPosition.z -= Time.deltaTime * 1.5f;
                }
                this.transform.localPosition = localPosition;
                Vector3 localRotation = this.transform.localEulerAngles;
                if (left)
                {
                    localRotation.x = -t * 360f;
                    localRotation.y = t * 0f;
                    localRotation.z = t * 360f;
                }
                else
                {
                    localRotation.x = t * 360f;
                    localRotation.y = t * 0f - 90f;
                    localRotation.z = t * 360f;
                }
                this.transform.localEulerAngles = localRotation;
                timer += Time.deltaTime;
                yield return null;
            }
        }

        private float GetParabolicThrowY(float t)
        {
            // This parabola is 0 at t = 0 and t = 1 and peaks at 1 at t = 0.5; beyond 1 it turns
            // negative, so t = 2 gives -8.
            return 4f * t * (1f - t);
        }
    }
}
