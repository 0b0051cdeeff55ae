/*
 * Static helpers that issue HTTP POST, GET, HEAD and streaming-download requests through BestHTTP
 * and report each outcome through a single callback with an Error code. Every method builds the
 * URL as host, a colon, the port and a path forced to start with a slash, so host must already
 * carry its scheme. POST and GET pass the response body on success; on failure status 400 to 499
 * maps to NET_CONN_EXCEPTION, 500 and above to NET_FILE_INVALID, any other failure to NET_GENERIC,
 * and no response at all to NET_CONN_FAILED. The HEAD call uses a different mapping, and the
 * download streams fragments into a temporary file that replaces the destination when the response
 * ends.
 */
using BestHTTP;
using UnityEngine;
using Playground.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace Playground.Transport
{
    public class BestHttp
    {
        public static void Post(string host, int port, string uri, byte[] data, ReqByteDel del)
        {
            // A path such as "api" becomes "/api" so it joins the port without a missing
            // separator.
            if (!uri.StartsWith("/"))
            {
                uri = "/" + uri;
            }
            var url = new Uri(host + ":" + port + uri);

            var req = new HTTPRequest(url, HTTPMethods.Post, new OnRequestFinishedDelegate((r, rsp) =>
            {
                if (del != null)
                {
                    // A response object exists even for error statuses; only a null response means
                    // the request never completed.
                    if (rsp != null && rsp.IsSuccess)
                    {
                        del(rsp.Data, Error.NONE);
                    }
                    else if (rsp != null)
                    {
                        if (r.Exception != null)
                        {
                            // The exception is only logged; the callback still receives an error
                            // code chosen from the status.
                            UnityEngine.Debug.LogWarning("[Playground] Handled Exception: " + r.Exception.Message + "\n" + r.Exception.StackTrace);
                        }

                        var sc = rsp.StatusCode;
                        if (sc >= 400 && sc < 500)
                        {
                            del(null, Error.NET_CONN_EXCEPTION);
                        }
                        else if (sc >= 500)
                        {
                            /* Server Error*/
                            del(null, Error.NET_FILE_INVALID);
                        }
                        else
                        {
                            del(null, Error.NET_GENERIC);
                        }
                    }
                    else
                    {
                        del(null, Error.NET_CONN_FAILED);
                    }

                }
            }));
            // The body is sent as raw bytes labelled JSON whatever those bytes contain.
            req.AddHeader("Content-Type", "application/json");
            req.RawData = data;
            req.Send();
        }

        public static void Get(string host, int port, string uri, ReqByteDel del)
        {
            if (!uri.StartsWith("/"))
            {
                uri = "/" + uri;
            }
            var url = new Uri(host + ":" + port + uri);

            // The request is sent with no body or extra headers; the GET mapping of statuses to
            // errors matches Post's.
            var req = new HTTPRequest(url, HTTPMethods.Get, new OnRequestFinishedDelegate(
                (r, rsp) =>
            {
                if (del != null)
                {
                    if (rsp != null && rsp.IsSuccess)
                    {
                        del(rsp.Data, Error.NONE);
                    }
                    else if (rsp != null)
                    {
                        if (r.Exception != null)
                        {
                            // This log line includes the URL, unlike Post's.
                            UnityEngine.Debug.LogWarning("[Playground] Handled Exception: " + r.Exception.Message + "\nConnecting to: " + url.ToString() + "\n" + r.Exception.StackTrace);
                        }

                        var sc = rsp.StatusCode;

                        if (sc >= 400 && sc < 500)
                        {
                            del(null, Error.NET_CONN_EXCEPTION);
                        }
                        else if (sc >= 500)
                        {
                            /* Server Error*/
                            del(null, Error.NET_FILE_INVALID);
                        }
                        else
                        {
                            del(null, Error.NET_GENERIC);
                        }
                    }
                    else
                    {
                        del(null, Error.NET_CONN_FAILED);
                    }
                }
            }));
            req.Send();
        }
        public static void Download(string host, int port, string uri, string dest, ReqFileInfoDel del, ReqFloatDel progDel = null)
        {
            if (!uri.StartsWith("/"))
            {
                uri = "/" + uri;
            }
            var url = new Uri(host + ":" + port + uri);
            // Creates the parent directory of dest when it is absent so the temporary file can be
            // opened.
            if (!Directory.Exists(Path.GetDirectoryName(dest)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
            }
            if (File.Exists(dest + ".download"))
            {
                // Any leftover temporary file is removed because fragments are appended to it, and
                // old bytes would otherwise end up in the output.
                File.Delete(dest + ".download");
            }

            // With streaming on, BestHTTP calls this callback repeatedly as fragments arrive and a
            // final time once the response has ended.
            var req = new HTTPRequest(url, new OnRequestFinishedDelegate(
                (r, resp) =>
            {
                // The error-status case reports only after streaming finishes, so the caller hears
                // about a failed download once.
                if (resp != null && !resp.IsSuccess)
                {
                    // An error status is reported once, when the response has ended.
                    if (resp.IsStreamingFinished && del != null)
                    {
                        del(null, Error.NET_DOWNLOAD_FAILED);
                    }
                }
                else if (resp != null)
                {
                    // Fragments received since the previous callback are appended in order to the
                    // temporary file, which is reopened for each batch.
                    var fragments = resp.GetStreamedFragments();
                    if (fragments != null)
                    {

                        using (var fs = new FileStream(dest + ".download", FileMode.Append))
                        {
                            foreach (var frag in fragments)
                            {
                                fs.Write(frag, 0, frag.Length);

                            }
                        }
                    }

                    // Only when the whole body has arrived is the temporary file renamed onto
                    // dest, replacing any existing file.
                    if (resp.IsStreamingFinished)
                    {
                        // replace the already existing file.
                        if (File.Exists(dest))
                        {
                            File.Delete(dest);
                        }
                        File.Move(dest + ".download", dest);

                        if (del != null)
                        {
                            // Completion passes no file-info dictionary, only Error.NONE.
                            del(null, Error.NONE);
                        }

                    }
                    else
                    {
                        // if progressing call progDel.
                        if (progDel != null)
                        {
                            // Intermediate callbacks report a fixed progress of 0.5, not a
                            // fraction computed from bytes received.
                            progDel(0.5f, Error.NONE);
                        }
                    }
                }
                else
                {
                    if (del != null)
                    {
                        // A null response means the request itself failed, reported as
                        // NET_DOWNLOAD_FAILED.
                        del(null, Error.NET_DOWNLOAD_FAILED);
                    }
                }
            }));

            req.UseStreaming = true;
            // Each streamed fragment holds up to 1,048,576 bytes.
            req.StreamFragmentSize = 1 * 1024 * 1024; // 1 megabyte
            req.DisableCache = true; // already saving to a file, so turn off caching
            req.Send();
        }

        public static void Info(string host, int port, string uri, string pkgName, ReqFileInfoDel del)
        {
            if (!uri.StartsWith("/"))
            {
                uri = "/" + uri;
            }
            var url = new Uri(host + ":" + port + uri);

            // HEAD fetches only headers; the status code and ETag are the results.
            var req = new HTTPRequest(url, HTTPMethods.Head, new OnRequestFinishedDelegate(
                (r, rsp) =>
                {
                    if (del != null)
                    {
                        if (rsp != null && rsp.IsSuccess)
                        {
                            // Concatenating with string.Empty turns a missing header into an empty
                            // string; for example status 200 with no ETag yields responsecode
                            // "200" and etag "".
                            var sc = string.Empty + rsp.StatusCode;
                            var etag = string.Empty + rsp.GetFirstHeaderValue("etag");

                            var dict = new Dictionary<string, string>();
                            dict["responsecode"] = sc;
                            dict["etag"] = etag;

                            del(dict, Error.NONE);
                        }
                        else if (rsp != null)
                        {
                            var sc = rsp.StatusCode;

                            if (sc >= 400 && sc < 500)
                            {
                                // Unlike Post and Get, a 4xx status here maps to NET_CONN_FAILED.
                                del(null, Error.NET_CONN_FAILED);
                            }
                            else if (sc >= 500)
                            {
                                /* Server Error*/
                                del(null, Error.NET_FILE_INVALID);
                            }
                            else
                            {
                                del(null, Error.NET_GENERIC);
                            }
                        }
                        else
                        {
                            // Here a null response maps to NET_GENERIC rather than a connection
                            // failure.
                            del(null, Error.NET_GENERIC);
                        }
                    }
                }));

            req.Send();
        }
    }
}
