/*
 * Drives a two-level camera rig. The object itself eases toward the player's position, while the
 * child camera transform eases toward whichever of the menu, game or shop anchors is current. Game
 * events and panel openings only switch the anchor and the follow flag, and Update then carries
 * the change out over several frames.
 */
using UnityEngine;
using Valratra.DesignPatterns;

namespace Valratra.Games.ZigZag
{
	public class CameraController : MonoBehaviour
	{	
		private Vector3 _playerPosition;
		private PlayerController _player;
		private Vector3 _initialPosition;
		[SerializeField]
		private Transform _camLocalTransform;
		private Transform _currentLocalTransform;

		[SerializeField]
		private Transform _menuLocalTransform;
		[SerializeField]
		private Transform _gameLocalTransform;
		[SerializeField]
		private Transform _shopLocalTransform;

		/// <summary>
		/// This is the per-second rate for all three interpolations. At 60 fps the factor is 4 ×
		/// 0.0167 ≈ 0.067, so about 7% of the remaining gap closes each frame.
		/// </summary>
		[SerializeField]
		private float _movementSmooth = 4f;
		private bool _followingPlayer = true;

		private void Awake ()
		{
			_initialPosition = transform.position;
			_currentLocalTransform = _menuLocalTransform;
		}

		private void Start()
		{
			_player = SingletonMonobehaviour <GameManager>.Instance.PlayerController;
			SingletonMonobehaviour <GameCanvas>.Instance.PanelMainMenu.OnOpen += OnOpenMenuHandler;
			SingletonMonobehaviour <GameCanvas>.Instance.PanelShop.OnOpen += OnOpenShopHandler;
			GameManager.OnStartGame += OnStartGame;
			GameManager.OnContinueGame += OnContinueGame;
			GameManager.OnEndGame += OnEndGame;
			GameManager.OnResetGame += OnResetGame;
		}

		private void Update ()
		{
			// When not following, the last sampled position is kept, so the rig settles where the
			// player was when the game ended.
			if (_followingPlayer)
			{
				_playerPosition = _player.transform.position;
			}

			transform.position = Vector3.Lerp (transform.position, _playerPosition, _movementSmooth * Time.deltaTime);
			_camLocalTransform.localPosition = Vector3.Slerp (_camLocalTransform.localPosition, _currentLocalTransform.localPosition, _movementSmooth * Time.deltaTime);
			_camLocalTransform.localRotation = Quaternion.Slerp (_camLocalTransform.localRotation, _currentLocalTransform.localRotation, _movementSmooth * Time.deltaTime);
		}

		public void OnOpenMenuHandler ()
		{
			_currentLocalTransform = _menuLocalTransform;
		}

		public void OnOpenShopHandler ()
		{
			_currentLocalTransform = _shopLocalTransform;
		}

		private void OnStartGame ()
		{
			_currentLocalTransform = _gameLocalTransform;
			_followingPlayer = true;
		}

		private void OnEndGame ()
		{
			_followingPlayer = false;
		}

		private void OnContinueGame ()
		{
			_followingPlayer = true;
		}

		private void OnResetGame ()
		{
			_currentLocalTransform = _menuLocalTransform;
			// Both values are reset so the Lerp in Update has no gap left and does not pull the
			// rig back toward the old player position.
			_playerPosition = _initialPosition;
			transform.position = _initialPosition;
		}
	}
}
