// Stand-in for the native app-store Java plugin (com.privetec.nativeappstore.NativeAppStoreController): there is no store here, so it
// records and logs each store page it is asked to open.
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    public class NativeAppStoreController
    {
        public static List<string> OpenedInStore { get; } = new List<string>();

        public void OpenAppInStore(string url)
        {
            OpenedInStore.Add(url);
            Debug.Log("[NativeAppStoreController] open in store: " + url);
        }
    }
}
