using Playground.Utils;

// ======================================================================= //
// Public classes.
// ======================================================================= //

namespace Playground.Transport
{
    /// <summary>
    /// A interface of Http protocol.
    /// </summary>
    public static class Http
    {
        /// <summary>
        /// Posts the data to host:port/uri.
        /// </summary>
        /// <param name="host">    the peer address of server.</param>
        /// <param name="port">    the peer port of server.</param>
        /// <param name="uri">     the request path.</param>
        /// <param name="data">    the  request  data.</param>
        /// <param name="del">     the callback invoked with the response data and the error code.</param>
        public static void Post(string host, int port, string uri, byte[] data, ReqByteDel del)
        {
            // The callback gets the response body with Error.NONE on success; otherwise it gets
            // null and an error code from BestHttp.
            BestHttp.Post(host, port, uri, data, del);
        }

        public static void Get(string host, int port, string uri, ReqByteDel del)
        {
            BestHttp.Get(host, port, uri, del);
        }

        /// <summary>
        /// The progress callback is optional. The final callback receives null data once the file
        /// is in place at dest.
        /// </summary>
        public static void Download(string host, int port, string uri, string dest, ReqFileInfoDel del, ReqFloatDel progDel = null)
        {
            BestHttp.Download(host, port, uri, dest, del, progDel);
        }

        /// <summary>
        /// Sends a HEAD request; on success the callback gets a dictionary with "responsecode" and
        /// "etag".
        /// </summary>
        public static void Info(string host, int port, string uri, string pkgName, ReqFileInfoDel del)
        {
            BestHttp.Info(host, port, uri, pkgName, del);
        }
    }
}
