using System;

namespace LocalyticsUnity
{
    /// Handles native deep link behaviour and raises possible activators
    public interface IDeepLinkSystem
    {
        /// <summary>
        /// Takes a factory rather than a DeepLink, so a link can be built each time it is used.
        /// </summary>
        bool RegisterDeepLinkActivator(string key, Func<DeepLink> factory);
        bool ReplaceDeepLinkActivator(string key, Func<DeepLink> factory);
        DeepLink Parse(string deepLink);
    }
}
