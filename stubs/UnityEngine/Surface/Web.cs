// Stand-in for the engine's web and bundle types (WWW, AssetBundle, Caching, UnityWebRequest): file:// reads a local file, WWW has no network, bundles never load; UnityWebRequest makes the HTTP request it is given.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] _bytes;

        // Finishes at once: a file:// URL reads the local file; any other URL fails (no network here).
        public WWW(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path))
                {
                    _bytes = File.ReadAllBytes(path);
                }
                else
                {
                    error = "file not found: " + path;
                }
            }
            else
            {
                error = "offline: no network in this stand-in";
            }
        }

        /// <summary>
        /// The version and CRC are ignored and nothing is cached, unlike Unity, which keeps
        /// downloaded bundles in its cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url);
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public string error { get; private set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string text
        {
            get { return _bytes == null ? "" : Encoding.UTF8.GetString(_bytes); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D texture = new Texture2D();
                if (_bytes != null)
                {
                    texture.LoadImage(_bytes);
                }
                return texture;
            }
        }

        public AssetBundle assetBundle
        {
            get { return null; }
        }

        public void Dispose()
        {
        }
    }

    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }

        /// <summary>
        /// Always false here; Unity's Caching reports true once that version of the bundle is in
        /// its cache.
        /// </summary>
        public static bool IsVersionCached(string url, int version)
        {
            return false;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? "" : Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;

        public override bool isDone
        {
            get { return request.isDone; }
        }
    }

    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly string _url;
        private readonly string _postData;
        private volatile bool _isDone;

        private UnityWebRequest(string url, string postData)
        {
            _url = url;
            _postData = postData;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, postData);
        }

        public DownloadHandler downloadHandler { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        // The request runs on a background task; isDone turns true when it ends.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task.Run(async () =>
            {
                try
                {
                    StringContent content = new StringContent(_postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                    using (HttpResponseMessage response = await client.PostAsync(_url, content))
                    {
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400)
                        {
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                _isDone = true;
            });
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            operation.request = this;
            return operation;
        }
    }
}
