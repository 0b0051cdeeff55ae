using System.Collections.Generic;

namespace Playground
{
    public delegate void ReqDel(Error err);

    public delegate void ReqLongDel(long value, Error err);

    public delegate void ReqStringDel(string value, Error err);

    public delegate void ReqTypeDel<T>(T data, Error err);

    public delegate void ReqScriptRequestDel<T>(string type, T result, Error err);

    public delegate void ReqByteDel(byte[] data, Error err);

    /// <summary>
    /// info holds the reply headers of a file request, e.g. "responsecode" and "etag".
    /// </summary>
    public delegate void ReqFileInfoDel(Dictionary<string, string> info, Error err);

    public delegate void ReqFloatDel(float progress, Error err);
}
