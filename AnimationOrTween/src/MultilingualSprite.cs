/*
 * On Start, loads the sprite named by the CN or EN string of the entry for the serialized key into
 * the attached Image. The language comes from this component's field, not from Global.Language.
 * With no Image or an unknown key, the sprite is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultilingualSprite : MonoBehaviour
{
    [SerializeField]
    string key;

    [SerializeField]
    LanguageEnum language;

    private void Start()
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            LanguageEntry entry = LanguageTool.GetLanguageEntryByKey(key);
            if (entry != null)
            {
                switch (language)
                {
                    case LanguageEnum.Language_CN: image.sprite = CustomResources.GetSpriteByName(entry.CN); break;
                    case LanguageEnum.Language_EN: image.sprite = CustomResources.GetSpriteByName(entry.EN); break;
                    default: break;
                }
            }
        }
    }

    private void Update()
    {

    }
}
