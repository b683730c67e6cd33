// Stand-in for the UniWeb-style HTTP library: fetches with HttpClient on a background task into persistentDataPath/bscache/<folder>/<file>, revalidating a cached copy (304 = from cache).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace HTTP
{
    public class Request
    {
        internal readonly string method;
        internal readonly string uri;
        private volatile Response answer;

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = uri;
        }

        public Response response
        {
            get { return answer; }
            internal set { answer = value; }
        }
    }

    public class Response
    {
        public int status { get; internal set; }
    }

    public class DiskCacheOperation
    {
        private volatile bool done;
        private volatile bool cached;

        public Request request { get; internal set; }

        public bool isDone
        {
            get { return done; }
            internal set { done = value; }
        }

        public bool fromCache
        {
            get { return cached; }
            internal set { cached = value; }
        }
    }

    public class DiskCache
    {
        private static readonly HttpClient client = new HttpClient();

        public static DiskCache Instance { get; } = new DiskCache();

        public DiskCacheOperation Fetch(Request request, string folder, string file)
        {
            string directory = Path.Combine(UnityEngine.Application.persistentDataPath, "bscache", folder);
            string path = Path.Combine(directory, file);
            DiskCacheOperation operation = new DiskCacheOperation { request = request };
            Task.Run(async () =>
            {
                bool onDisk = File.Exists(path);
                bool downloaded = false;
                try
                {
                    using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(request.method.ToUpperInvariant()), request.uri))
                    {
                        if (onDisk)
                        {
                            message.Headers.IfModifiedSince = File.GetLastWriteTimeUtc(path);
                        }
                        using (HttpResponseMessage answer = await client.SendAsync(message))
                        {
                            if (answer.IsSuccessStatusCode)
                            {
                                byte[] body = await answer.Content.ReadAsByteArrayAsync();
                                Directory.CreateDirectory(directory);
                                File.WriteAllBytes(path, body);
                                downloaded = true;
                            }
                            request.response = new Response { status = (int)answer.StatusCode };
                        }
                    }
                }
                catch (Exception)
                {
                    // No answer (bad address, no network): response stays null and the disk copy, if any, is used.
                }
                operation.fromCache = onDisk && !downloaded;
                operation.isDone = true;
            });
            return operation;
        }
    }
}
