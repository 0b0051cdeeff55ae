// Stand-in for BestHTTP (BestHTTP.HTTPRequest): an HTTP request sent with HttpClient; its callback is raised on the
// Unity main thread (with a null response when no response arrived, Exception telling why).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private readonly Uri m_Uri;
        private readonly HTTPMethods m_Method;
        private readonly OnRequestFinishedDelegate m_Callback;
        private readonly Dictionary<string, List<string>> m_Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            m_Uri = uri;
            m_Method = methodType;
            m_Callback = callback;
        }

        /// <summary>The request body.</summary>
        public byte[] RawData { get; set; }

        /// <summary>With streaming, the callback is raised for each fragment of the body and once more at its end.</summary>
        public bool UseStreaming { get; set; }

        public int StreamFragmentSize { get; set; } = 4 * 1024;

        /// <summary>No response cache is kept by this stand-in; the setting is kept as given.</summary>
        public bool DisableCache { get; set; }

        /// <summary>What went wrong when no response arrived.</summary>
        public Exception Exception { get; internal set; }

        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!m_Headers.TryGetValue(name, out values))
            {
                m_Headers[name] = values = new List<string>();
            }
            values.Add(value);
        }

        public HTTPRequest Send()
        {
            HTTPManager.Setup();
            Task.Run(Run);
            return this;
        }

        private async Task Run()
        {
            try
            {
                HttpMethod method = m_Method == HTTPMethods.Post ? HttpMethod.Post : m_Method == HTTPMethods.Head ? HttpMethod.Head : HttpMethod.Get;
                using (HttpRequestMessage message = new HttpRequestMessage(method, m_Uri))
                {
                    if (RawData != null)
                    {
                        message.Content = new ByteArrayContent(RawData);
                    }
                    foreach (KeyValuePair<string, List<string>> header in m_Headers)
                    {
                        // Headers that HttpRequestMessage refuses, such as Content-Type, go on the
                        // body's headers instead, so without a body they are dropped; BestHTTP
                        // writes every added header into the request.
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                        {
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    message.Headers.ConnectionClose = !HTTPManager.KeepAliveDefaultValue;

                    using (HttpResponseMessage httpResponse = await HTTPManager.Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
                    {
                        HTTPResponse response = new HTTPResponse(httpResponse);
                        if (UseStreaming)
                        {
                            await ReadStreamed(httpResponse, response);
                        }
                        else
                        {
                            response.Data = await httpResponse.Content.ReadAsByteArrayAsync();
                            Deliver(response, null, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Exception = ex;
                HTTPManager.Enqueue(() => m_Callback?.Invoke(this, null));
            }
        }

        private async Task ReadStreamed(HttpResponseMessage httpResponse, HTTPResponse response)
        {
            using (Stream body = await httpResponse.Content.ReadAsStreamAsync())
            {
                byte[] fragment = new byte[StreamFragmentSize];
                int filled = 0;
                int read;
                while ((read = await body.ReadAsync(fragment, filled, fragment.Length - filled)) > 0)
                {
                    filled += read;
                    if (filled == fragment.Length)
                    {
                        Deliver(response, new List<byte[]> { fragment }, false);
                        fragment = new byte[StreamFragmentSize];
                        filled = 0;
                    }
                }
                Deliver(response, filled > 0 ? new List<byte[]> { fragment.AsSpan(0, filled).ToArray() } : null, true);
            }
        }

        /// <summary>Raises the callback on the main thread with these fragments.</summary>
        private void Deliver(HTTPResponse response, List<byte[]> fragments, bool finished)
        {
            HTTPManager.Enqueue(() =>
            {
                response.SetFragments(fragments, finished);
                m_Callback?.Invoke(this, response);
            });
        }
    }
}
