// BestHTTP stand-in: sends requests over System.Net.Http, always to the server stand-in (ServerAddress replaces
// scheme, host and port of every URL), and calls their callbacks on the main thread in the frame after Send.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public static class HTTPManager
    {
        public const string SERVER_ADDRESS_VARIABLE = "GARDEREN_SERVER";
        public const string DEFAULT_SERVER_ADDRESS = "http://127.0.0.1:5080";

        // NOTE: Where every request goes: the environment variable GARDEREN_SERVER, else the local default.
        public static string ServerAddress = string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable(SERVER_ADDRESS_VARIABLE))
            ? DEFAULT_SERVER_ADDRESS
            : System.Environment.GetEnvironmentVariable(SERVER_ADDRESS_VARIABLE);

        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
        private static readonly List<HTTPRequest> s_Pending = new List<HTTPRequest>();

        public static Uri GetTarget(Uri uri)
        {
            if (string.IsNullOrEmpty(ServerAddress))
            {
                return uri;
            }
            var server = new Uri(ServerAddress);
            var builder = new UriBuilder(uri);
            builder.Scheme = server.Scheme;
            builder.Host = server.Host;
            builder.Port = server.Port;
            return builder.Uri;
        }

        internal static HTTPRequest SendRequest(HTTPRequest request)
        {
            if (!HTTPUpdateDelegator.CheckInstance())
            {
                s_Pending.ForEach(r => r.m_Cancel.Cancel());
                s_Pending.Clear();
            }
            request.State = HTTPRequestStates.Processing;
            request.m_SentFrame = UnityEngine.Time.frameCount;
            request.m_Cancel = new CancellationTokenSource(request.Timeout);
            request.m_Task = Run(request.ToMessage(GetTarget(request.Uri)), request.m_Cancel.Token);
            s_Pending.Add(request);
            return request;
        }

        private static async Task<HTTPResponse> Run(HttpRequestMessage message, CancellationToken token)
        {
            using (message)
            using (var response = await s_Client.SendAsync(message, token).ConfigureAwait(false))
            {
                var data = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                var headers = new Dictionary<string, List<string>>();
                foreach (var header in response.Headers.Concat(response.Content.Headers))
                {
                    var key = header.Key.ToLowerInvariant();
                    if (!headers.ContainsKey(key))
                    {
                        headers[key] = new List<string>();
                    }
                    headers[key].AddRange(header.Value);
                }
                return new HTTPResponse((int)response.StatusCode, response.ReasonPhrase, data, headers);
            }
        }

        // NOTE: Every request sent before this frame finishes now (waiting at most its Timeout from Send), in order.
        internal static void OnUpdate()
        {
            var due = s_Pending.Where(r => r.m_SentFrame < UnityEngine.Time.frameCount).ToArray();
            foreach (var request in due)
            {
                s_Pending.Remove(request);
                try
                {
                    // Unlike BestHTTP, which finishes requests on its own threads without holding
                    // up the frame, this stub blocks the main thread here until the task ends or
                    // its Timeout plus one second has passed.
                    request.m_Task.Wait(request.Timeout + TimeSpan.FromSeconds(1));
                }
                catch (AggregateException)
                {
                }
                Finish(request);
            }
        }

        private static void Finish(HTTPRequest request)
        {
            var task = request.m_Task;
            if (task.Status == TaskStatus.RanToCompletion)
            {
                request.Response = task.Result;
                request.State = HTTPRequestStates.Finished;
            }
            else if (task.IsCanceled || !task.IsCompleted)
            {
                request.m_Cancel.Cancel();
                request.State = HTTPRequestStates.TimedOut;
            }
            else
            {
                request.Exception = task.Exception.GetBaseException();
                request.State = HTTPRequestStates.Error;
            }
            request.m_Cancel.Dispose();
            if (request.Callback != null)
            {
                try
                {
                    request.Callback(request, request.Response);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
    }
}
