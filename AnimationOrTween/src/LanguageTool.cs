/*
 * Loads a protobuf table of localized entries, each with a key, a CN string and an EN string. The
 * file is read once, on the first lookup, into a static dictionary keyed by Key. GetTextByKey
 * returns the string for Global.Language and falls back to the key itself, logging an error.
 * GetLanguageEntryByKey returns the whole entry, or null for an unknown key.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

[ProtoContract]
public class LanguageEntry
{
    [ProtoMember(1)]
    public string Key;
    [ProtoMember(2)]
    public string CN;
    [ProtoMember(3)]
    public string EN;
}

[ProtoContract]
public class Language
{
    [ProtoMember(1)]
    public LanguageEntry[] Entries;
}

public class LanguageTool
{
    private static Dictionary<string, LanguageEntry> LanguageEntries = null;

    public static string GetTextByKey(string key)
    {
        if (LanguageEntries == null)
        {
            LoadingLanguage();
        }

        // When the key is unknown, or Global.Language is neither CN nor EN, control falls through
        // to the error log and the key is returned as the text.
        if (LanguageEntries.ContainsKey(key))
        {
            switch (Global.Language)
            {
                case LanguageEnum.Language_CN: return LanguageEntries[key].CN;
                case LanguageEnum.Language_EN: return LanguageEntries[key].EN;
                default: break;
            }
        }
        UnityEngine.Debug.LogError("未配置多国语KEY" + key);
        return key;
    }

    public static LanguageEntry GetLanguageEntryByKey(string key)
    {
        if (LanguageEntries == null)
        {
            LoadingLanguage();
        }

        if (LanguageEntries.ContainsKey(key))
        {
            return LanguageEntries[key];
        }
        return null;
    }

    public static void LoadingLanguage()
    {
        System.IO.Stream stream = FileTool.ReadFile(Global.LanguageFileName);
        if (stream == null)
        {
            UnityEngine.Debug.LogError("未能读取" + Global.LanguageFileName);
            return;
        }

        // The stream is consumed here and closed right after deserializing.
        Language language = ProtoBuf.Serializer.Deserialize<Language>(stream);
        stream.Close();
        stream.Dispose();

        if (LanguageEntries == null)
        {
            LanguageEntries = new Dictionary<string, LanguageEntry>();
        }
        for (int i = 0; i < language.Entries.Length; i++)
        {
            // Keys must be unique, because Add throws on a repeated key. Calling LoadingLanguage a
            // second time adds into the same dictionary and hits that case.
            LanguageEntries.Add(language.Entries[i].Key, language.Entries[i]);
        }
    }
}
