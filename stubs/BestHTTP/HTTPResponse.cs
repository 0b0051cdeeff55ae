// Stand-in for BestHTTP (BestHTTP.HTTPResponse): status, headers and body (whole, or as streamed fragments) of a response.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private readonly Dictionary<string, List<string>> m_Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private List<byte[]> m_Fragments;

        internal HTTPResponse(HttpResponseMessage response)
        {
            StatusCode = (int)response.StatusCode;
            foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
            {
                AddHeaders(header);
            }
            foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
            {
                AddHeaders(header);
            }
        }

        private void AddHeaders(KeyValuePair<string, IEnumerable<string>> header)
        {
            List<string> values;
            if (!m_Headers.TryGetValue(header.Key, out values))
            {
                m_Headers[header.Key] = values = new List<string>();
            }
            values.AddRange(header.Value);
        }

        public int StatusCode { get; }

        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }

        /// <summary>The whole body (not set when the request streams).</summary>
        public byte[] Data { get; internal set; }

        public string DataAsText { get { return Data == null ? string.Empty : Encoding.UTF8.GetString(Data); } }

        /// <summary>True in the last callback of a streamed request.</summary>
        public bool IsStreamingFinished { get; internal set; }

        /// <summary>The header's first value, or null when the response has none.</summary>
        public string GetFirstHeaderValue(string name)
        {
            List<string> values;
            return m_Headers.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }

        /// <summary>The fragments received since the last call, or null when there are none.</summary>
        public List<byte[]> GetStreamedFragments()
        {
            List<byte[]> fragments = m_Fragments;
            m_Fragments = null;
            return fragments;
        }

        internal void SetFragments(List<byte[]> fragments, bool finished)
        {
            m_Fragments = fragments;
            IsStreamingFinished = finished;
        }
    }
}
