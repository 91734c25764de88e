using System.Collections;
using System.Collections.Generic;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Quality;
using DrumsScripts.Screen;
using UnityEngine;

namespace DrumsScripts.Blur
{
	public class BlurManagerBehaviour : MonoBehaviour, BlurManager
	{
		public GameObject InternalBlurContainer;

		private QualityManager _qualityManager;

		private readonly List<Screen.Screen> _screens = new List<Screen.Screen>();

		// not null if hiding coroutine is currently running
		private Coroutine _runningHideBlurCoroutine;

		private void Start()
		{
			this._qualityManager = ApplicationGraph.GetQualityManager();

			this.InternalBlurContainer.SetActive(false);
		}

		public bool RegisterBlur(Screen.Screen screen)
		{
			// already registered
			if (this._screens.Contains(screen))
			{
				return false;
			}

			this._screens.Add(screen);

			// quality is low, do not blur
			if (this._qualityManager.GetQuality() == Quality.Quality.Low)
			{
				return false;
			}

			ApplyBlur();
			return true;
		}

		public void UnRegisterBlur(Screen.Screen screen)
		{
			bool unregisterSucceed = this._screens.Remove(screen);

			// already unregistered
			if (!unregisterSucceed)
			{
				return;
			}

			// the last registered screen unregister, hide blur camera
			if (this._screens.Count <= 0)
			{
				if(this._runningHideBlurCoroutine != null)
				{
					StopCoroutine(this._runningHideBlurCoroutine);
				}
				this._runningHideBlurCoroutine = StartCoroutine(this.HideBlurCameraCoroutine());
			}
		}

		public void ForceBlur()
		{
			ApplyBlur();
		}

		// activate blurred container and prevent removing it in coroutine
		private void ApplyBlur()
		{
			if(this._runningHideBlurCoroutine != null)
			{
				StopCoroutine(this._runningHideBlurCoroutine);
			}
			InternalBlurContainer.SetActive(true);
		}

		private IEnumerator HideBlurCameraCoroutine()
		{
			// wait for the feedback screen to animate completely (out animation is 0.5f)
			yield return new WaitForSeconds(0.5f);
			InternalBlurContainer.SetActive(false);
			this._runningHideBlurCoroutine = null;
		}
	}
}
