/*
 * Ties a character's child particle systems and shadow object to game events. Particles run during
 * play and stop at game end. The shadow hides at game end and reappears on continue or reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valratra.Games.ZigZag
{
	public class CharacterFXController : MonoBehaviour
	{
		private List<ParticleSystem> _particleSystems;

		[SerializeField]
		private GameObject _shadow;

		private void Awake ()
		{
			_particleSystems = new List<ParticleSystem> (GetComponentsInChildren <ParticleSystem> ());
		}

		private void OnEnable ()
		{
			// Stopping here keeps a freshly enabled character quiet until a game starts.
			StopParticles ();
			GameManager.OnStartGame += OnStartGame;
			GameManager.OnEndGame += OnEndGame;
			GameManager.OnContinueGame += OnContinueGame;
			GameManager.OnResetGame += OnResetGame;
		}

		/// <summary>
		/// Unsubscribing keeps disabled characters from reacting to the static events.
		/// </summary>
		private void OnDisable ()
		{
			GameManager.OnStartGame -= OnStartGame;
			GameManager.OnEndGame -= OnEndGame;
			GameManager.OnContinueGame -= OnContinueGame;
			GameManager.OnResetGame -= OnResetGame;
		}

		private void OnStartGame ()
		{
			PlayParticles ();
		}

		private void OnEndGame ()
		{
			StopParticles ();
			_shadow.SetActive (false);
		}

		private void OnContinueGame ()
		{
			PlayParticles ();
			_shadow.SetActive (true);
		}

		private void OnResetGame ()
		{
			_shadow.SetActive (true);
		}

		private void PlayParticles ()
		{
			foreach (ParticleSystem particle in _particleSystems)
			{
				particle.Play ();
			}
		}

		private void StopParticles ()
		{
			foreach (ParticleSystem particle in _particleSystems)
			{
				particle.Stop ();
			}
		}
	}
}
