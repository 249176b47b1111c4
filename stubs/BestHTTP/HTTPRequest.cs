// Stand-in for BestHTTP's HTTPRequest: real HTTP over HttpClient, sent in the background; the request is an IEnumerator that yields until it is done,
// and its state, response and callback are delivered on the main thread by the frame loop. Every request goes to the game server stand-in named by
// the environment variable GAME_SERVER_URL (scheme, host and port replaced; path and query kept); without it nothing is sent and the request fails at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest : IEnumerator
    {
        private const string ServerSetting = "GAME_SERVER_URL";
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public bool IsDone { get { return State > HTTPRequestStates.Processing; } }

        public HTTPRequest(Uri uri, HTTPMethods methodType = HTTPMethods.Get, OnRequestFinishedDelegate callback = null)
        {
            Uri = uri; MethodType = methodType; Callback = callback;
        }

        /// <summary>
        /// The encoding argument is ignored here; BestHTTP uses it to encode the field's value.
        /// </summary>
        public void AddField(string fieldName, string value, Encoding e = null) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void SetFields(WWWForm wwwForm)
        {
            fields.Clear();
            foreach (var field in wwwForm.Fields) fields.Add(new KeyValuePair<string, string>(field.Key, field.Value));
        }

        public HTTPRequest Send()
        {
            string server = Environment.GetEnvironmentVariable(ServerSetting);
            if (string.IsNullOrEmpty(server))
            {
                // Here the callback runs before Send returns, on the caller's thread, whereas
                // BestHTTP hands every finished request back later from its update loop on the
                // main thread.
                Finish(HTTPRequestStates.Error, null, new Exception("no network: " + ServerSetting + " not set"));
                return this;
            }
            State = HTTPRequestStates.Processing;
            HTTPUpdateDelegator.CheckInstance();
            Uri baseUri = new Uri(server);
            Uri target = new UriBuilder(Uri) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port }.Uri;
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), target);
            if (fields.Count > 0 && MethodType != HTTPMethods.Get && MethodType != HTTPMethods.Head) message.Content = new FormUrlEncodedContent(fields);
            TimeSpan timeout = Timeout;
            Task.Run(async () =>
            {
                using (message)
                using (var cts = new CancellationTokenSource(timeout))
                {
                    try
                    {
                        using (HttpResponseMessage answer = await client.SendAsync(message, cts.Token))
                        {
                            byte[] data = await answer.Content.ReadAsByteArrayAsync(cts.Token);
                            var response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data);
                            HTTPUpdateDelegator.Enqueue(() => Finish(HTTPRequestStates.Finished, response, null));
                        }
                    }
                    catch (Exception e)
                    {
                        HTTPRequestStates state = cts.IsCancellationRequested ? HTTPRequestStates.TimedOut : IsTimeout(e) ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                        HTTPUpdateDelegator.Enqueue(() => Finish(state, null, e));
                    }
                }
            });
            return this;
        }

        static bool IsTimeout(Exception e) { for (; e != null; e = e.InnerException) if (e is TimeoutException) return true; return false; }

        void Finish(HTTPRequestStates state, HTTPResponse response, Exception exception)
        {
            State = state; Response = response; Exception = exception;
            Callback?.Invoke(this, response);
        }

        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone; }
        public void Reset() { }
    }
}
