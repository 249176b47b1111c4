// Stand-in for the Unity engine's legacy WWW web request. WWW.LoadFromCacheOrDownload downloads an asset bundle for real with HttpClient, in the
// background; like the BestHTTP stand-in it sends the request to this machine at the address of the setting GAME_SERVER_URL (scheme, host and port
// replaced; path and query kept), and without it fails at once. No cache is kept, so every call downloads. A successful answer's data is the bundle
// (the stand-in's AssetBundle, which holds no assets); any other answer gives its status as the error. A coroutine that yields it waits until isDone.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private const string ServerSetting = "GAME_SERVER_URL";
        private static readonly HttpClient client = new HttpClient();
        private volatile bool done;
        private AssetBundle bundle;

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !done; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (done && error == null && bundle == null) bundle = new AssetBundle { name = url };
                return bundle;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW { url = url };
            string server = Environment.GetEnvironmentVariable(ServerSetting);
            if (string.IsNullOrEmpty(server))
            {
                www.Finish(null, "no network: " + ServerSetting + " not set");
                return www;
            }
            Uri baseUri = new Uri(server);
            Uri target = new UriBuilder(new Uri(url)) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port }.Uri;
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage answer = await client.GetAsync(target))
                    {
                        string body = await answer.Content.ReadAsStringAsync();
                        www.Finish(body, answer.IsSuccessStatusCode ? null : (int)answer.StatusCode + " " + answer.ReasonPhrase);
                    }
                }
                catch (Exception e)
                {
                    www.Finish(null, e.Message);
                }
            });
            return www;
        }

        private void Finish(string text, string error)
        {
            this.text = text;
            this.error = error;
            done = true;
        }
    }
}
