/*
 * Collects every GameObject whose tag equals a LanguageEnum name into a static set for that
 * language, then applies Global.Language. ChangLanguage later activates only the objects of the
 * chosen language and deactivates all the others. The sets are static, so they outlive the
 * component, which removes itself after one collection.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageSwitch : MonoBehaviour
{
    private static Dictionary<LanguageEnum, HashSet<GameObject>> multilingualObjects = new Dictionary<LanguageEnum, HashSet<GameObject>>();

    private void Awake()
    {
        FlushMultilingualObjects();
    }

    public static void ChangLanguage(LanguageEnum language)
    {
        foreach (var e in multilingualObjects)
        {
            // Destroyed objects compare equal to null in Unity; pruning them first avoids calling
            // SetActive on dead objects.
            e.Value.RemoveWhere(x => x == null);
        }

        foreach (var e in multilingualObjects)
        {
            foreach (var v in e.Value)
            {
                v.SetActive(e.Key == language);
            }
        }
    }

    private void FlushMultilingualObjects()
    {
        string[] tagArr = System.Enum.GetNames(typeof(LanguageEnum));
        for (int i = 0; i < tagArr.Length; i++)
        {
            // Every LanguageEnum name must also be a defined tag, because Unity throws when asked
            // for an unknown tag.
            GameObject[] objs = GameObject.FindGameObjectsWithTag(tagArr[i]);
            LanguageEnum language = (LanguageEnum)System.Enum.Parse(typeof(LanguageEnum), tagArr[i]);
            for (int j = 0; j < objs.Length; j++)
            {
                if (multilingualObjects.ContainsKey(language))
                {
                    // HashSet ignores an object that another LanguageSwitch already registered.
                    multilingualObjects[language].Add(objs[j]); 
                }
                else
                {
                    multilingualObjects.Add(language, new HashSet<GameObject>());
                    multilingualObjects[language].Add(objs[j]);
                }
            }
        }

        ChangLanguage(Global.Language);
        Destroy(this);
    }
}
