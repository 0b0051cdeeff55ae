// Stand-in for BestHTTP (BestHTTP.HTTPManager): global settings, the shared HttpClient, and the queue of callbacks
// that are raised on the Unity main thread from HTTPUpdateDelegator.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Security;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly ConcurrentQueue<Action> s_Callbacks = new ConcurrentQueue<Action>();
        private static HTTPUpdateDelegator s_Delegator;
        private static HttpClient s_Client;

        /// <summary>No response cache is kept by this stand-in; the setting is kept as given.</summary>
        public static bool IsCachingDisabled { get; set; }

        /// <summary>Whether requests ask to keep their connection alive.</summary>
        public static bool KeepAliveDefaultValue { get; set; } = true;

        /// <summary>The server stand-in's self-signed certificate is accepted on loopback only.</summary>
        internal static bool AcceptCertificate(Uri uri, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None || uri.IsLoopback;
        }

        internal static HttpClient Client
        {
            get
            {
                if (s_Client == null)
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    handler.ServerCertificateCustomValidationCallback = (request, cert, chain, errors) => AcceptCertificate(request.RequestUri, errors);
                    s_Client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
                }
                return s_Client;
            }
        }

        /// <summary>Makes sure the update delegator exists (on the main thread, before a request or socket starts).</summary>
        internal static void Setup()
        {
            if (!s_Delegator)
            {
                GameObject go = new GameObject("HTTP Update Delegator");
                s_Delegator = go.AddComponent<HTTPUpdateDelegator>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
        }

        /// <summary>Queues a callback from a network task, to be raised on the main thread.</summary>
        internal static void Enqueue(Action callback)
        {
            s_Callbacks.Enqueue(callback);
        }

        /// <summary>Raises the queued callbacks; called every frame by HTTPUpdateDelegator.</summary>
        public static void OnUpdate()
        {
            Action callback;
            while (s_Callbacks.TryDequeue(out callback))
            {
                try
                {
                    callback();
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                }
            }
        }
    }
}
