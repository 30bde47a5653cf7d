// Stand-in for NGUI (Tasharen): Localization, the key -> text table of the current language.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton text table. A language is a TextAsset with one "key = value" per line (both sides trimmed; lines
/// starting with // are ignored; a written \n in a value becomes a newline). It is taken from <see cref="languages"/>
/// by name, else from Resources "Localization/&lt;name&gt;". The language set through currentLanguage is remembered
/// in PlayerPrefs "Language"; the first one is that, else "English". Get(key) returns the key itself when missing.
/// </summary>
public class Localization : MonoBehaviour
{
    private static Localization mInstance;

    public string startingLanguage = "English";
    public TextAsset[] languages = new TextAsset[0];

    private Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    private string mLanguage;

    /// <summary>The live Localization: the one that woke first, else one found in the scene, else a new one on a
    /// "Localization" object kept across scene loads.</summary>
    public static Localization instance
    {
        get
        {
            if (mInstance == null) mInstance = FindObjectOfType(typeof(Localization)) as Localization;
            if (mInstance == null)
            {
                GameObject go = new GameObject("Localization");
                DontDestroyOnLoad(go);
                Localization created = go.AddComponent<Localization>();
                created.mCreated = true;
                // The languages a scene's Localization would be given: every file under Resources/Localization.
                created.languages = Resources.LoadAll<TextAsset>("Localization");
                mInstance = created;
            }
            return mInstance;
        }
    }

    private bool mCreated; // made by the instance getter: a Localization placed by the game replaces it

    protected void Awake()
    {
        if (mInstance != null && mInstance != this && mInstance.mCreated)
        {
            Destroy(mInstance.gameObject);
            mInstance = null;
        }
        if (mInstance == null || mInstance == this)
        {
            mInstance = this;
            if (transform.parent == null) DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this); // a second one: the first stays
        }
    }

    protected void OnDestroy()
    {
        if (mInstance == this) mInstance = null;
    }

    public string currentLanguage
    {
        get
        {
            EnsureLoaded();
            return mLanguage;
        }
        set
        {
            if (Load(value)) PlayerPrefs.SetString("Language", value);
        }
    }

    /// <summary>The text for <paramref name="key"/> in the current language, or the key itself when missing.</summary>
    public string Get(string key)
    {
        EnsureLoaded();
        string value;
        if (key != null && mDictionary.TryGetValue(key, out value)) return value;
        return key;
    }

    private void EnsureLoaded()
    {
        if (mLanguage != null) return;
        if (!Load(PlayerPrefs.GetString("Language", startingLanguage)) && !Load(startingLanguage))
            mLanguage = startingLanguage; // nothing to load: every Get returns its key
    }

    private bool Load(string name)
    {
        if (string.IsNullOrEmpty(name)) return false;
        TextAsset asset = null;
        if (languages != null)
            foreach (TextAsset ta in languages)
                if (ta != null && ta.name == name) { asset = ta; break; }
        if (asset == null) asset = Resources.Load("Localization/" + name, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.Log("Localization: language '" + name + "' not found");
            return false;
        }
        mDictionary = Parse(asset.text);
        mLanguage = name;
        return true;
    }

    public static Dictionary<string, string> Parse(string text)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        if (text == null) return dict;
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//")) continue;
            int eq = line.IndexOf('=');
            if (eq <= 0) continue;
            string key = line.Substring(0, eq).Trim();
            string value = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            dict[key] = value;
        }
        return dict;
    }
}
