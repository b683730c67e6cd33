/*
 * Receives an app id through one method, for opening it in a store.
 */
using UnityEngine;

namespace LocalyticsUnity
{
    public interface IAppStoreHandler
    {
        void OnOpenAppInStore(string appId);
    }
}
