using UnityEngine;
using System.Xml.Serialization;

namespace PriveTec.Utils
{
	public static class RemoteConfigFactory
	{
		/// <summary>
		/// The returned config lives on its own object that persists across scene loads.
		/// </summary>
		public static IRemoteConfig Construct()
		{
			GameObject obj = PersistentGameObjectFactory.Construct("(Service) RemoteConfigS3");
			return obj.AddComponent<RemoteConfigS3>();
		}

		private class PersistentGameObjectFactory : MonoBehaviour 
		{
			public static GameObject Construct (string name)
			{
				GameObject gameObject = new GameObject (name);
				DontDestroyOnLoad (gameObject);
				return gameObject;
			}
		}
	}
}
