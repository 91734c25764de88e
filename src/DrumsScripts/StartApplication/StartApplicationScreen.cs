/*
 * Unity view for the splash screen. It wires itself to a presenter in Awake and forwards Start to
 * it. Starting the drum scene runs a coroutine that waits for the application graph to finish
 * initializing. When the device has network reachability, it also waits until the in-app manager
 * leaves its Initializing status or five seconds pass, then loads scene index 1. Resource loading
 * runs the given enumerator as a nested coroutine and reports to the presenter when it ends.
 */
using System.Collections;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DrumsScripts.StartApplication
{
    /// <summary>
    /// Screen that start at the start of the app, shows what's running at the start of the app.
    /// </summary>
    public class StartApplicationScreen : MonoBehaviour, StartApplicationView
    {
        // In seconds
        private const int InAppManagerInitializationByPass = 5;
        
        [SerializeField] private Image _splashScreenBackground;
        [SerializeField] private Sprite _splashScreenBackgroundIpadSprite;
        [SerializeField] private Sprite _splashScreenBackgroundSprite;
        
        private StartApplicationPresenter _presenter;

        private void Awake()
        {
            var deviceManager = ApplicationGraph.GetDeviceManager();
            // Needs StartApplicationGraph to have woken first, otherwise GetRequiredResource
            // throws.
            StartApplicationRequiredResourceExtension startApplicationRequiredResource = StartApplicationGraph.GetRequiredResource();
            _presenter = new StartApplicationPresenter(this, startApplicationRequiredResource, deviceManager);
        }

        private void Start()
        {
            _presenter.OnStart();
        }

        public void StartDrumScene()
        {
            StartCoroutine(CreateStartDrumSceneEnumerator());
        }

        public void Load(IEnumerator loadEnumerator)
        {
            StartCoroutine(LoadCoroutine(loadEnumerator));
        }

        public void DisplayBackground()
        {
            _splashScreenBackground.sprite = _splashScreenBackgroundSprite;
        }

        public void DisplayIpadBackground()
        {
            _splashScreenBackground.sprite = _splashScreenBackgroundIpadSprite;
        }

        private IEnumerator CreateStartDrumSceneEnumerator()
        {
            yield return new WaitUntil(ApplicationGraph.Initialized);

            InAppManager inAppManager = ApplicationGraph.GetInAppManager();
            
            // With no reachability the in-app wait is skipped entirely. Otherwise
            // realtimeSinceStartup is used, so the five-second cap holds even if the time scale is
            // changed.
            if (IsInternetConnectionEnable())
            {
                float start = Time.realtimeSinceStartup;
                yield return new WaitUntil(() => (
                    inAppManager.GetStatus() != InAppManagerStatus.Initializing
                    || Time.realtimeSinceStartup - start > InAppManagerInitializationByPass));
            } 

            // Wait for the object to be initialized just in case
            yield return new WaitForSeconds(0.1f);
            // Loads by build index, so the drum scene must stay at index 1 in the build settings.
            yield return SceneManager.LoadSceneAsync(1);
        }

        private static bool IsInternetConnectionEnable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        private IEnumerator LoadCoroutine(IEnumerator loadEnumerator)
        {
            // Yielding an IEnumerator runs it as a nested coroutine to completion before
            // OnLoadEnded is called.
            yield return loadEnumerator;
            _presenter.OnLoadEnded();
        }
    }
}
