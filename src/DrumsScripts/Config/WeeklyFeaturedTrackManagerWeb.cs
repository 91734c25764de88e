/*
 * Fetches a featured-track description for the current runtime platform and stores two of its
 * flags as persisted config. RequestWeeklyFeaturedTrack starts a coroutine on the supplied
 * MonoBehaviour, and that coroutine sends a GET with the platform in the query and a timeout in
 * seconds. On a network or HTTP error, both configs are saved as false. Otherwise muted becomes
 * the free-user value and preview the slide value. The callback runs after saving in either
 * branch, but if JSON parsing throws, neither a save nor the callback happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Devices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;

namespace DrumsScripts.Config
{
	public class WeeklyFeaturedTrackManagerWeb : WeeklyFeaturedTrackManager
	{
		private const string WeeklyFeaturedTrackEndPoint = "https://functions.example/weekly-featured-track-learning-drum?platform=";

		/// <summary>
		/// Timeout in seconds, as UnityWebRequest.timeout expects.
		/// </summary>
		public const int DefaultTimeoutDuration = 3;

		private readonly MonoBehaviour _coroutineExecutor;
		private readonly ConfigStorage _configStorage;
		private readonly DeviceManager _deviceManager;
		private readonly int _timeout;

		public WeeklyFeaturedTrackManagerWeb(MonoBehaviour coroutineExecutor, ConfigStorage configStorage, DeviceManager deviceManager, int timeout = DefaultTimeoutDuration)
		{
			Precondition.CheckNotNull(coroutineExecutor);
			Precondition.CheckNotNull(configStorage);
			Precondition.CheckNotNull(configStorage);

			_coroutineExecutor = coroutineExecutor;
			_configStorage = configStorage;
			_deviceManager = deviceManager;
			_timeout = timeout;
		}

		public void RequestWeeklyFeaturedTrack(Action callback)
		{
			// The runtime type's enum name, lowercased, becomes the platform value;
			// DeviceManagerImpl always yields "android".
			_coroutineExecutor.StartCoroutine(CreateRequestWeeklyFeaturedTrackCoroutine(_deviceManager.GetRuntimeType().ToString().ToLower(), callback));
		}

		private IEnumerator CreateRequestWeeklyFeaturedTrackCoroutine(string deviceType, Action callback)
		{
			UnityWebRequest request = UnityWebRequest.Get(WeeklyFeaturedTrackEndPoint + deviceType);
			request.SetRequestHeader ("x-env", "prod");
			request.timeout = _timeout;
			
			// The request is disposed once the coroutine body finishes.
			using (request)
			{
				yield return request.SendWebRequest();

				if (request.isNetworkError || request.isHttpError)
				{
					_configStorage.SaveConfig(new ConfigStorageContainer(false));
					_configStorage.SaveConfig(new ConfigSlideStorageContainer(false));
					
					callback();
				}
				else
				{
					string encodedJson = request.downloadHandler.text;

					// JsonUtility fills the public fields whose names match the JSON keys.
					WeeklyFeaturedTrack trackConfig = JsonUtility.FromJson<WeeklyFeaturedTrack>(encodedJson);
					// Saving free user config
					_configStorage.SaveConfig(new ConfigStorageContainer(trackConfig.muted));
					_configStorage.SaveConfig(new ConfigSlideStorageContainer(trackConfig.preview));

					callback();
				}
			}
		}
	}
	
	/// <summary>
	/// The request coroutine reads only muted and preview.
	/// </summary>
	public class WeeklyFeaturedTrack
	{
		public string id;
		public string key;
		[FormerlySerializedAs ("display_name")]
		public string displayName;
		public int duration;
		public bool muted;
		public bool preview;
		[FormerlySerializedAs ("preferred_skin")]
		public string preferredSkin;
		
		public WeeklyFeaturedTrack(string id, string key, string displayName, int duration, bool muted, bool preview, string  preferredSkin)
		{
			this.id = id;
			this.key = key;
			this.displayName = displayName;
			this.duration = duration;
			this.muted = muted;
			this.preview = preview;
			this.preferredSkin = preferredSkin;
		}
	}
}
