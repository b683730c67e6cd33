/*
 * Turns deep link URLs into executable command objects. DeepLinkSystem keeps a table from command
 * names to factory functions, and its factory adds the single shared instance to ServiceContainer.
 * Parse drops the text up to "//", takes the first path section as the command and builds a new
 * DeepLink from the matching factory. It then fills a DeepLinksParameters from the second section
 * and calls SetParameters before Initialize. Each DeepLink subclass acts only in Execute.
 */
using System;
using System.Collections.Generic;
using PriveTec.Core;

namespace LocalyticsUnity
{
	/// <summary>
	/// Query pairs are stored as the dictionary's own entries. URL holds the whole link, Command
	/// holds the first section, and Base holds the second section up to any '?'.
	/// </summary>
	public class DeepLinksParameters : Dictionary<string, string>
	{
		public string URL;
		public string Command;
		public string Base;
	}

	public class DeepLinkSystemFactory : UnityEngine.MonoBehaviour 
	{
		public static void ConstructService (string objectName)
		{
			ServiceContainer.AddService<IDeepLinkSystem>( Singleton<DeepLinkSystem>.Instance );
		}
	}

	public class DeepLinkSystem : Singleton<DeepLinkSystem>, IDeepLinkSystem
	{
		public DeepLinkSystem()
		{
			// Three commands are built in, and they are matched with the dictionary's default
			// case-sensitive comparer, so "ShowProduct" would not match.
			FactoryRegistry = new Dictionary<string, System.Func<DeepLink>>()
			{
				{ "showproduct", ()=> { return new DeepLinkAppstore(); } },
				{ "buyiap", ()=> { return new DeepLinkIAP(); } },
				{ "restorepurchases", ()=> { return new DeepLinkRestore(); } }
			};
		}

		private Dictionary<string, Func<DeepLink>> FactoryRegistry;

		/// <summary>
		/// Refuses to overwrite an existing key, including a built-in one. ReplaceDeepLinkActivator
		/// is the way to override a key.
		/// </summary>
		public bool RegisterDeepLinkActivator(string key, Func<DeepLink> factory)
		{
			if (FactoryRegistry.ContainsKey(key))
			{
				UnityEngine.Debug.LogError("Key: [" + key + "] already exists!");
				return false;
			}

			FactoryRegistry.Add(key, factory);
			return true;
		}

		/// <summary>
		/// Succeeds only for a key that already exists, so a new command must go through
		/// RegisterDeepLinkActivator.
		/// </summary>
		public bool ReplaceDeepLinkActivator(string key, Func<DeepLink> factory)
		{
			if (!FactoryRegistry.ContainsKey(key))
			{
				UnityEngine.Debug.LogError("Cannot Remove key[" + key + "] as it does not exist!");
				return false;
			}
			
			FactoryRegistry[key] = factory;
			return true;
		}

		private static char[] _slashSeperators = new char[] { '/' };
		/// <summary>
		/// '?', '&amp;' and '=' are all split points, so a parameter key or value cannot contain
		/// any of them.
		/// </summary>
		private static char[] _paramSeperators = new char[] { '?','&','=' };
		public DeepLink Parse(string deepLink)
		{
			//Strip off the base Url
			int location = deepLink.IndexOf("//");
			string deepLinkData = deepLink.Remove(0, location+2);

			//Split into sections
			string[] sections = deepLinkData.Split(_slashSeperators);

			if (sections.Length < 1)
			{
				UnityEngine.Debug.LogError("Unrecognized DeepLink format! : " + deepLink);
				return new InvalidDeepLink(deepLink);
			}

			//Get the command section
			string command = sections[0];
			if( FactoryRegistry.ContainsKey(command) == false)
			{
				UnityEngine.Debug.LogError("Unrecognized DeepLink Command! : " + deepLink);
				return new InvalidDeepLink(deepLink);
			}

			//Get the parameters
			DeepLink deepLinkInstance = FactoryRegistry[command]();

			DeepLinksParameters parameters = new DeepLinksParameters();
			parameters.URL = deepLink;
			parameters.Command = command;

			// Any sections after the second one are ignored.
			if (sections.Length > 1)
			{
				//If the second section contains a ? its a base with parameters otherwise its just a base
				if (sections[1].Contains("?") == true)
				{
					string[] args = sections[1].Split(_paramSeperators);

					parameters.Base = args[0];

					// The pairs are read as (args[i], args[i+1]) for i = 1, 3, 5…; a key without
					// a value is dropped, and Add throws if a key repeats.
					for (int i = 1, j = 2; i < args.Length && j < args.Length; i += 2, j += 2)
					{
						UnityEngine.Debug.Log(String.Format("Adding Parameter: key[{0}] value[{1}]", args[i], args[j]));
						parameters.Add(args[i], args[j]);
					}
				}
				else
				{
					parameters.Base = sections[1];
				}
			}
			
			// Parameters are set before Initialize, so overrides of Initialize can already read
			// _params.
			deepLinkInstance.SetParameters(parameters);
			deepLinkInstance.Initialize();
			return deepLinkInstance;
		}
	}

	public abstract class DeepLink
	{
		protected DeepLinksParameters _params;

		public void SetParameters(DeepLinksParameters parameters)
		{
			_params = parameters;
		}

		public abstract void Execute();
		public virtual void Initialize()
		{
		}
	}

	/// <summary>
	/// Stores only the URL, which Execute needs for its error message.
	/// </summary>
	public class InvalidDeepLink : DeepLink
	{
		public InvalidDeepLink(string url)
		{
			SetParameters(new DeepLinksParameters { URL = url });
		}

		public override void Execute()
		{
			UnityEngine.Debug.LogErrorFormat("Invalid Deep Link [{0}]", _params.URL);
		}
	}

	/// <summary>
	/// Hands Base to the store handler as the app id, but only in the swipe gate's success
	/// callback.
	/// </summary>
	public class DeepLinkAppstore : DeepLink
	{
		public override void Execute()
		{
			Localytics.DismissCurrentInAppMessage();
			
			PriveTec.Core.Singleton<SwipGateHandler>.Instance.ShowSwipeGate((msg) => 
				{
					PriveTec.Core.ServiceContainer.GetService<IAppStoreHandler>().OnOpenAppInStore(_params.Base);
				},
				(msg) => 
				{
					//Nothing to be done
				});
		}
	}

	/// <summary>
	/// Base is only logged here. The SKU that is bought is fixed.
	/// </summary>
	public class DeepLinkIAP : DeepLink
	{
		public override void Execute()
		{
			Localytics.DismissCurrentInAppMessage();
			
			//Execute purchase
			PriveTec.Core.Singleton<SwipGateHandler>.Instance.ShowSwipeGate((msg) => 
				{
					UnityEngine.Debug.Log("DeepLinkIAP - Purchase: " + _params.Base);
					UIInAppPurchaseUtils.Instance.PurchaseIAP("UnlockAllChaptes");
				},
				(msg) => 
				{
					//Nothing to be done
				});
		
		}
	}
	
	/// <summary>
	/// Dismisses the current in-app message and logs, and starts no restore here.
	/// </summary>
	public class DeepLinkRestore : DeepLink
	{
		public override void Execute()
		{
			Localytics.DismissCurrentInAppMessage();

			//Execute restore
			UnityEngine.Debug.Log("DeepLinkRestore - Restore");
		}
	}
}
