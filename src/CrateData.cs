/*
 * Turns MessagePack crate payloads and survivor lists into an ordered list of Crate objects, each
 * with items, a prestige token total and an animation name. LoadData calls Reset first, so each
 * server load replaces all earlier crates and unlocked ids. LoadDataIntoFakeCrate appends a crate
 * instead. Callers read CrateList from the front and drop the head with PopCrate. Ids flagged
 * unlocked are collected in m_unlocked while items are parsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MsgPack;
using MsgPack.Serialization;

[System.Serializable]
public class CrateItemData
{
    [SerializeField] public string id;
    [SerializeField] public int count;
    [SerializeField] public bool unlocked;
}

public class Crate
{
    public List<CrateItemData> itemList;
    public long prestigeTokens;
    public string anim;
}

public class CrateData : MonoBehaviour
{
    /// <summary>
    /// Only a capacity hint and a logging limit. A crate with more items still keeps them all and
    /// just logs an error for each extra item.
    /// </summary>
    public const int k_max = 10;
    public const string k_crateName = "metal";
    private List<Crate> m_crateList = new List<Crate>();
    /// <summary>
    /// Holds ids with "manual_" removed. It is filled by ParseItem and emptied only by Reset.
    /// </summary>
    private List<string> m_unlocked = new List<string>(k_max);

    public List<Crate> CrateList { get { return m_crateList; } }

    /// <summary>
    /// Checks only the first crate. A crate built from survivors never sets prestigeTokens, so it
    /// reports false.
    /// </summary>
    public bool HasCrateData { get { return m_crateList.Count > 0 && m_crateList[0].prestigeTokens > 0; } }

    public bool HasSurvivors { get { return m_crateList.Count > 0 && m_crateList[0].itemList.Count > 0; } }

    public void Reset()
    {
        m_crateList.Clear();
        m_unlocked.Clear();
    }

    public void PopCrate()
    {
        // Precondition: at least one crate. List.RemoveAt(0) on an empty list throws.
        m_crateList.RemoveAt(0);
    }

    public void LoadData(MessagePackObject a_data, string a_crateName = k_crateName)
    {
        // The reset runs before the type check, so input that is neither a list nor a dictionary
        // leaves no crates.
        Reset();
        if (a_data.IsList)
        {
            IList<MessagePackObject> itemList = a_data.AsList();
            foreach (MessagePackObject rewardData in itemList)
            {
                // Entries that are not dictionaries are skipped without a log.
                if (rewardData.IsDictionary)
                    ParseCrate(rewardData.AsDictionary());
            }
        }
        else if (a_data.IsDictionary)
        {
            ParseCrate(a_data.AsDictionary());
        }
    }

    public void LoadDataIntoFakeCrate(List<SurvivorItem> _survivors)
    {
        if (_survivors != null)
            if (_survivors.Count > 0)
                ParseDataIntoCrate(_survivors);
    }

    /// <summary>
    /// Builds one crate with the fixed animation "TournyReward" and zero prestige tokens.
    /// </summary>
    private void ParseDataIntoCrate(List<SurvivorItem> _survivors)
    {
        Crate crate = new Crate();
        List<CrateItemData> list = new List<CrateItemData>(k_max);
        for (int i = 0; i < _survivors.Count; i++)
        {
            CrateItemData data = ParseSurvivorItem(_survivors[i]);
            if (data != null)
            {
                list.Add(data);
                if (list.Count > k_max)
                    UnityEngine.Debug.LogError("Crate contains too many items!");
            }
        }
        crate.itemList = list;
        crate.anim = "TournyReward";
        m_crateList.Add(crate);
    }

    private void ParseCrate(MessagePackObjectDictionary data)
    {
        IList<MessagePackObject> itemList = null;
        // "items" wins when both keys are present. AsList throws if the value is not a list.
        if (data.ContainsKey("items"))
            itemList = data["items"].AsList();
        else if (data.ContainsKey("rewards"))
            itemList = data["rewards"].AsList();
        else
        {
            UnityEngine.Debug.LogError("Crate data not formatted correctly!");
            return;
        }
        Crate crate = new Crate();
        List<CrateItemData> list = new List<CrateItemData>(k_max);
        long tokens = 0;
        foreach (MessagePackObject entry in itemList)
        {
            if (entry.IsDictionary)
            {
                MessagePackObjectDictionary itemDictionary = entry.AsDictionary();
                // ParseItem returns null for prestige token entries after adding their count to
                // tokens, so those entries never appear in the item list.
                CrateItemData itemData = ParseItem(itemDictionary, ref tokens);
                if (itemData != null)
                {
                    list.Add(itemData);
                    if (list.Count > k_max)
                        UnityEngine.Debug.LogError("Crate contains too many items!");
                }
            }
        }
        crate.itemList = list;
        crate.prestigeTokens = tokens;
        // Falls back to k_crateName ("metal") when the payload names no animation.
        crate.anim = data.ContainsKey("anim") ? data["anim"].AsString() : k_crateName;
        m_crateList.Add(crate);
    }

    private CrateItemData ParseItem(MessagePackObjectDictionary item, ref long tokens)
    {
        string id = string.Empty;
        if (item.ContainsKey("id"))
            id = item["id"].AsString();

        // A missing count means one, so {id:"prestige_tokens"} adds 1 token.
        long count = 1;
        if (item.ContainsKey("count"))
            count = item["count"].AsInt64();

        // Replace strips every "manual_" occurrence, for example "manual_bob" becomes "bob".
        string cleanId = id.Replace("manual_", string.Empty);
        bool unlocked = false;
        if (item.ContainsKey("unlocked"))
        {
            if (item["unlocked"].AsBoolean())
            {
                unlocked = true;
                // This runs before the prestige check, so a prestige_tokens entry flagged unlocked
                // is still recorded here.
                m_unlocked.Add(cleanId);
            }
        }

        // Compares the raw id. Entries {prestige_tokens, count 5} and {prestige_tokens} give
        // tokens = 6.
        if (id == "prestige_tokens")
        {
            tokens += count;
            return null;
        }

        return new CrateItemData
        {
            id = cleanId,
            count = (int)count,
            unlocked = unlocked
        };
    }

    private CrateItemData ParseSurvivorItem(SurvivorItem _survivor)
    {
        CrateItemData item = new CrateItemData();

        string id = null;
        // Names without the prefix leave id null. The unlocked flag always stays false for these
        // items.
        if (_survivor.name.StartsWith("manual_"))
        {
            id = _survivor.name.Replace("manual_", string.Empty);
        }

        //this is for the fake crates
        item.id = id;
        item.count = _survivor.count;

        return item;
    }
}
