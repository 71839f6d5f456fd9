// BestHTTP stand-in: an HTTP request sent over System.Net.Http; its callback reaches the game on the main
// thread in the frame after Send (see HTTPManager).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();

        internal Task<HTTPResponse> m_Task;
        internal CancellationTokenSource m_Cancel;
        internal int m_SentFrame;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            // A request here times out after 5 seconds unless Timeout is changed, whereas
            // BestHTTP's HTTPRequest defaults to 60 seconds.
            Timeout = TimeSpan.FromSeconds(5);
            State = HTTPRequestStates.Initial;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        public byte[] RawData { get; set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        public TimeSpan Timeout { get; set; }

        public HTTPRequestStates State { get; internal set; }

        public HTTPResponse Response { get; internal set; }

        public Exception Exception { get; internal set; }

        public void AddHeader(string name, string value)
        {
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            return HTTPManager.SendRequest(this);
        }

        internal HttpRequestMessage ToMessage(Uri target)
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), target);
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            foreach (var header in m_Headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }
    }
}
