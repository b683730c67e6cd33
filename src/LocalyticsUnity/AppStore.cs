using UnityEngine;
#if UNITY_IOS
#endif

namespace LocalyticsUnity
{
	public class AppStoreHandlerFactory : MonoBehaviour 
	{
		public static void ConstructService (string objectName)
		{
			PriveTec.Core.ServiceContainer.AddService<IAppStoreHandler>( PriveTec.Core.Singleton<AppStoreHandler>.Instance );
		}
	}

	public class AppStoreHandler : PriveTec.Core.Singleton<AppStoreHandler>, IAppStoreHandler
	{
		public AppStoreHandler ()
		{
		}

		public void OnOpenAppInStore(string appId)
		{
			if(Application.isEditor == false)
			{
				AndroidJavaObject _androidJavaObject = new AndroidJavaObject("com.privetec.nativeappstore.NativeAppStoreController");
				_androidJavaObject.Call("OpenAppInStore", "market://details?id=" + appId);
			}
			else
			{
				Debug.Log("AppStoreHandler::OnOpenAppInStore - Not supported in Editor");
			}
		}
		private void OnAppStoreClosed()
		{
			Debug.Log("DeepLinksHandler Info: AppStore closed");
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
		}
	}
}
