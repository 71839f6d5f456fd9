// BestHTTP stand-in: the answer to a request: status, headers (names in lower case) and body.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private string m_DataAsText;
        private Texture2D m_Texture;

        internal HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data ?? new byte[0];
            Headers = headers;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public byte[] Data { get; private set; }

        public Dictionary<string, List<string>> Headers { get; private set; }

        public string DataAsText
        {
            get { return m_DataAsText ?? (m_DataAsText = Encoding.UTF8.GetString(Data)); }
        }

        public Texture2D DataAsTexture2D
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(0, 0);
                    m_Texture.LoadImage(Data);
                }
                return m_Texture;
            }
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values;
            // A null Headers throws here, unlike BestHTTP, which returns null when there are no
            // headers.
            return Headers.TryGetValue(name.ToLowerInvariant(), out values) && values.Count > 0 ? values[0] : null;
        }
    }
}
