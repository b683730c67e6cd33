using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using PriveTec.Collections;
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
			DataStore store = new DataStore();
			TextAsset file = Resources.Load<TextAsset>(ConfigPath);
			if (file != null)
			{
				using (XmlReader reader = XmlReader.Create(new MemoryStream(file.bytes), XmlExtensions.ReaderSettings))
				{
					if (reader.IsStartElement("Configuration") && !reader.IsEmptyElement)
					{
						reader.ReadStartElement("Configuration");
						reader.ReadMeta(store);
					}
				}
			}

			configVars = new Dictionary<string, string>(store.Items);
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
