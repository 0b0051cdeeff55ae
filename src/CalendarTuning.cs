/*
 * Turns a MessagePack array into calendar entries, one per element, with each element read as a
 * map into a CalendarItem.
 */
using System.Collections.Generic;
using UnityEngine;

using MsgPack;


public class CalendarTuning
{
    public List<CalendarItem> items;

    public CalendarTuning(IList<MessagePackObject> data)
    {
        items = new List<CalendarItem>();

        foreach(var entry in data)
        {
            items.Add(new CalendarItem(entry.AsDictionary()));
        }
    }
}

public struct CalendarItem
{
    public string item;
    public string bundle;
    public string icon;
    public int count;
    
    public CalendarItem(MessagePackObjectDictionary raw)
    {
        item   = raw.ContainsKey("item")   ? raw["item"].AsString()   : null;
        bundle = raw.ContainsKey("bundle") ? raw["bundle"].AsString() : null;
        icon   = raw.ContainsKey("icon")   ? raw["icon"].AsString()   : null;
        // Missing item, bundle or icon keys become null, but count has no ContainsKey check, so
        // every entry must carry it.
        count  = raw["count"].AsInt32();
    }
}
