/*
 * Loads the scene at build index 1 additively behind a splash image. The splash is hidden once
 * that load has finished and the third-party services report being loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Valratra.Games.ZigZag
{
    public class SceneLoader : MonoBehaviour
    {
        [SerializeField] private Image _splash;

        private void Awake()
        {
            StartCoroutine(DelayLoadCoroutine());
        }

        private IEnumerator DelayLoadCoroutine()
        {
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
            while (!asyncLoad.isDone)
            {
                yield return null;
            }

            // If the services are not ready yet, the handler runs later from the event; otherwise
            // it runs right away.
            if (!ThirdPartyManager.Instance.ThirdPartiesLoaded)
            {
                ThirdPartyManager.OnThirdPartiesLoaded += OnThirdPartiesLoadedHandler;
            }
            else
            {
                OnThirdPartiesLoadedHandler();
            }
        }

        private void OnThirdPartiesLoadedHandler()
        {
            _splash.gameObject.SetActive(false);
        }
    }
}
