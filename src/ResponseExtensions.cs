using System.Text;
using MsgPack;

/// <summary>
/// Reads the server's reply envelope {success, data, response, version} that every script request
/// answers with; global so that callers without `using MsgPack;` see it.
/// </summary>
public static class ResponseExtensions
{
    public static bool GetSuccess(this MessagePackObjectDictionary a_reply)
    {
        return a_reply.ContainsKey("success") && a_reply["success"].AsBoolean();
    }

    /// <summary>
    /// The payload, or Nil when the reply carries none.
    /// </summary>
    public static MessagePackObject GetData(this MessagePackObjectDictionary a_reply)
    {
        return a_reply.ContainsKey("data") ? a_reply["data"] : MessagePackObject.Nil;
    }

    /// <summary>
    /// The server's message (also a text key), or null when the reply carries none.
    /// </summary>
    public static string GetResponse(this MessagePackObjectDictionary a_reply)
    {
        return a_reply.ContainsKey("response") ? a_reply["response"].AsString() : null;
    }

    /// <summary>
    /// The server's protocol version, 0 when the reply carries none.
    /// </summary>
    public static int GetVersion(this MessagePackObjectDictionary a_reply)
    {
        return a_reply.ContainsKey("version") ? a_reply["version"].AsInt32() : 0;
    }

    /// <summary>
    /// The dictionary as indented text, one entry per line, for the log.
    /// </summary>
    public static string PrettyPrint(this MessagePackObjectDictionary a_dict)
    {
        StringBuilder text = new StringBuilder();
        AppendPretty(text, new MessagePackObject(a_dict), 0);
        return text.ToString();
    }

    private static void AppendPretty(StringBuilder a_text, MessagePackObject a_value, int a_depth)
    {
        string indent = new string(' ', 2 * (a_depth + 1));
        if (a_value.IsDictionary)
        {
            a_text.Append("{\n");
            foreach (var entry in a_value.AsDictionary())
            {
                a_text.Append(indent).Append(entry.Key.ToString()).Append(": ");
                AppendPretty(a_text, entry.Value, a_depth + 1);
                a_text.Append('\n');
            }
            a_text.Append(' ', 2 * a_depth).Append('}');
        }
        else if (a_value.IsList)
        {
            a_text.Append("[\n");
            foreach (MessagePackObject item in a_value.AsList())
            {
                a_text.Append(indent);
                AppendPretty(a_text, item, a_depth + 1);
                a_text.Append('\n');
            }
            a_text.Append(' ', 2 * a_depth).Append(']');
        }
        else
        {
            a_text.Append(a_value.ToString());
        }
    }
}
