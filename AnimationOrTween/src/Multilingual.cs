/*
 * On Start, puts the CN or EN string of the entry for the serialized key into the attached Text.
 * The language comes from this component's own field, not from Global.Language. With no Text, an
 * unknown key or another language, the text stays as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class Multilingual : MonoBehaviour
{
    private Text text;

    [SerializeField]
    string key;

    [SerializeField]
    LanguageEnum language;

    private void Start()
    {
        text = GetComponent<Text>();
        if (text != null)
        {
            LanguageEntry entry = LanguageTool.GetLanguageEntryByKey(key);
            if (entry != null)
            {
                switch (language)
                {
                    case LanguageEnum.Language_CN: text.text = entry.CN; break;
                    case LanguageEnum.Language_EN: text.text = entry.EN; break;
                    default: break;
                }
            }
        }
    }
}
