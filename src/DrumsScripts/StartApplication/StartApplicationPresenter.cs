/*
 * Makes the start screen's decisions while the view does the Unity work. OnStart picks the
 * background by device type, then either starts the drum scene at once or gives the extension's
 * load enumerator to the view to run. The view calls OnLoadEnded when that enumerator finishes,
 * and that call starts the drum scene. In each start, the scene therefore begins through exactly
 * one of these two paths.
 */
using System.Collections;
using DrumsScripts.Common;
using DrumsScripts.Devices;
using UnityEngine;

namespace DrumsScripts.StartApplication
{
    /// <summary>
    /// Presenter of the StartApplicationScreen.
    /// </summary>
    public class StartApplicationPresenter
    {
        private readonly StartApplicationView _view;
        private readonly StartApplicationRequiredResourceExtension _startApplicationRequiredResourceExtension;
        private readonly DeviceManager _deviceManager;

        public StartApplicationPresenter(StartApplicationView view,
            StartApplicationRequiredResourceExtension startApplicationRequiredResourceExtension,
            DeviceManager deviceManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(startApplicationRequiredResourceExtension);
            Precondition.CheckNotNull(deviceManager);
            
            _view = view;
            _startApplicationRequiredResourceExtension = startApplicationRequiredResourceExtension;
            _deviceManager = deviceManager;
        }

        public void OnStart()
        {
            bool isIpad = _deviceManager.IsIpad();
            
            if (isIpad)
            {
                _view.DisplayIpadBackground();
            }
            else
            {
                _view.DisplayBackground();
            }
            
            // When no loading is needed the scene starts immediately and Load is never called, so
            // an extension whose Load returns null is never run.
            if (!_startApplicationRequiredResourceExtension.NeedToBeLoaded())
            {
                StartDrumsScene();
                return;
            }

            LoadRequiredResource();
        }

        public void OnLoadEnded()
        {
            StartDrumsScene();
        }

        private void StartDrumsScene()
        {
            _view.StartDrumScene();
        }

        private void LoadRequiredResource()
        {
            IEnumerator loadEnumerator = _startApplicationRequiredResourceExtension.Load();
            _view.Load(loadEnumerator);
        }
    }
}
