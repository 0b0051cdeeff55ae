/*
 * Loads a persistent, scene-surviving text table and looks up display strings by key in the
 * language chosen from the device's system language. Awake keeps the first instance, picks the
 * language, then parses Resources/text_table: one row per line, a key followed by Base64 UTF-8
 * cells, one per language column. GetText returns the looked-up string upper-cased,
 * GetTextPristine returns it unchanged, and GetErrorText builds a key from an error value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TextTableManager : MonoBehaviour
{
    /// <summary>
    /// The numeric value of each member is used directly as the column index into a row's
    /// translations, so ENG is column 0 (the cell right after the key).
    /// </summary>
    public enum SupportedLanguages { ENG, ESP, FRN, ITL, GER };
    private SupportedLanguages m_currLanguage;

    private static TextTableManager _instance;
    private Dictionary<string, string[]> m_textTable;

    private bool m_shouldForceUpper = true;

    public static TextTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TextTableManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// English and any language not listed leave m_currLanguage at its default ENG (value 0).
    /// </summary>
    private void SetLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French:
                m_currLanguage = SupportedLanguages.FRN;
                break;
            case SystemLanguage.Italian:
                m_currLanguage = SupportedLanguages.ITL;
                break;
            case SystemLanguage.German:
                m_currLanguage = SupportedLanguages.GER;
                break;
            case SystemLanguage.Spanish:
                m_currLanguage = SupportedLanguages.ESP;
                break;
            case SystemLanguage.English:
            default:
                break;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // A second instance destroys its whole GameObject, so only the first one loads the table.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            SetLanguage();
            Initialize();
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    private void Initialize()
    {
        TextAsset textTable = Resources.Load<TextAsset>("text_table");
        string[] lines = textTable.text.Split(new string[] { "\n" }, System.StringSplitOptions.None);

        if (m_textTable == null)
            m_textTable = new Dictionary<string, string[]>();

        m_textTable.Clear();

        for (int i = 0; i < lines.Length; i++)
        {
            // The key is cells[0] and every remaining cell is one translation, so a row with five
            // languages has six cells.
            string[] cells = lines[i].Split(new string[] { "," }, System.StringSplitOptions.None);

            string[] translations = new string[cells.Length - 1];
            for (int j = 1; j <= cells.Length - 1; j++)
            {
                byte[] data = System.Convert.FromBase64String(cells[j]);
                // Literal backslash-n sequences in the decoded text become real line breaks.
                string decodedString = System.Text.Encoding.UTF8.GetString(data).Replace("\\n", Environment.NewLine);
                translations[j - 1] = decodedString;
            }

            // If a key appears on several lines, the first row wins and later ones are ignored.
            if (!m_textTable.ContainsKey(cells[0]))
            {
                m_textTable.Add(cells[0], translations);
            }
        }
    }


    public string GetText(string a_key, string a_default = ("") )
    {
        // With no default given, the key itself is returned when the lookup fails.
        string returned_text = a_default == string.Empty ? a_key : a_default;

        if (m_textTable != null)
        {
            if (m_textTable.ContainsKey(a_key))
            {
                returned_text = m_textTable[a_key][(int)m_currLanguage];
            }
        }

        // Forced upper-casing applies to the fallback as well, so a missing key "title" comes back
        // as "TITLE".
        return m_shouldForceUpper ? returned_text.ToUpper() : returned_text;
    }

    public string GetTextPristine(string a_key, string a_default = ("") )
    {
        string returned_text = a_default == string.Empty ? a_key : a_default;

        if (m_textTable != null)
        {
            if (m_textTable.ContainsKey(a_key))
            {
                returned_text = m_textTable[a_key][(int)m_currLanguage];
            }
        }

        //Cannot be force upper!!

        return returned_text;
    }

    public string GetErrorText(Playground.Error a_error, string a_default)
    {
        // An error value named Foo becomes the key "$foo", which then goes through GetText and is
        // upper-cased.
        string key = "$" + a_error.ToString().ToLower();

        return GetText(key, a_default);
    }
}
