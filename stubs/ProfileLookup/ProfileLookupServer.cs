// Replacement for the profile-lookup server the installed-apps poller asks: an HTTP server on this machine that answers a POST to
// <prefix><customer id> with the installed apps the game set on that customer's Localytics profile, as JSON:
// {"com.renbetec.installedapps": [..]}; an unknown customer or path gets 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using LocalyticsUnity;

namespace ProfileLookup
{
    public sealed class ProfileLookupServer : IDisposable
    {
        const string InstalledAppsKey = "com.renbetec.installedapps";

        readonly HttpListener listener = new HttpListener();
        readonly string path;

        // prefix: the lookup URL the game is set to use, e.g. http://127.0.0.1:8080/profile-lookup/
        public static ProfileLookupServer Start(string prefix)
        {
            return new ProfileLookupServer(prefix);
        }

        ProfileLookupServer(string prefix)
        {
            Uri uri = new Uri(prefix);
            path = uri.AbsolutePath;
            listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        void Answer(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Answer, null);
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
            {
                return;
            }

            string customer = context.Request.Url.AbsolutePath.StartsWith(path) ? context.Request.Url.AbsolutePath.Substring(path.Length) : null;
            if (context.Request.HttpMethod != "POST" || string.IsNullOrEmpty(customer) || customer != Localytics.CustomerId)
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                Localytics.ProfileAttributes.TryGetValue((Localytics.ProfileScope.Organization, InstalledAppsKey), out object apps);
                IEnumerable<long> values = apps as IEnumerable<long> ?? Enumerable.Empty<long>();
                byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, long[]> { { InstalledAppsKey, values.ToArray() } }));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
