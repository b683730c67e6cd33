using System;
using System.Collections.Generic;
using System.Globalization;
using PriveTec.Configuration.Serialization;
using UnityEngine;

namespace PriveTec.Utils
{
	/// <summary>
	/// The remote settings, read on creation from the config file shipped in Resources
	/// (Meta Key/Value pairs under Configuration). A missing file leaves no values.
	/// </summary>
	public class RemoteConfigS3 : MonoBehaviour, IRemoteConfig
	{
		public const string ConfigPath = "Data/RemoteConfig";

		public event Action<IRemoteConfig> RemoteConfigUpdatedEvent;

		public bool isReady { get; private set; }
		public IDictionary<string, string> configVars { get; private set; }

		void Awake()
		{
			configVars = new Dictionary<string, string>(AppConfigurationDeserializer.LoadFromResources(ConfigPath).Items);
			isReady = true;
		}

		// Values are readable from Awake on; listeners added since then hear of them here.
		void Start()
		{
			if (RemoteConfigUpdatedEvent != null)
			{
				RemoteConfigUpdatedEvent(this);
			}
		}

		public bool TryGetValue<T>(string key, out T value)
		{
			string text;
			if (configVars.TryGetValue(key, out text))
			{
				value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
				return true;
			}

			value = default(T);
			return false;
		}
	}
}
