/*
 * Turns one MessagePack dictionary into an announcement record, copying each known key into a
 * public field; a missing key leaves -1 in numeric fields and an empty string in text fields.
 */
using MsgPack;

public class AnnouncementTuning
{
    public int id;
    public int priority;
    public int reward;
    public string title;
    public string imageSrc;
    public string body;
    public long timestamp;

    /// <summary>
    /// Only id is looked up in lowercase; the other keys are capitalised.
    /// </summary>
    public AnnouncementTuning(MessagePackObjectDictionary data)
    {
        id = data.ContainsKey("id") ? data["id"].AsInt32() : -1;
        priority = data.ContainsKey("Priority") ? data["Priority"].AsInt32() : -1;
        reward = data.ContainsKey("Reward") ? data["Reward"].AsInt32() : -1;
        title = data.ContainsKey("Title") ? data["Title"].AsString() : string.Empty;
        imageSrc = data.ContainsKey("Image") ? data["Image"].AsString() : string.Empty;
        body = data.ContainsKey("Body") ? data["Body"].AsString() : string.Empty;
        timestamp = data.ContainsKey("Timestamp") ? data["Timestamp"].AsInt64() : -1;
        
    }
}
