/*
 * Edits the map markers for activity level libraries. Static dictionaries keyed by library index
 * hold lists of 活动特殊关卡, and 关卡库索引 selects the library being edited. Refresh first folds the levels
 * of any PveTourItemInfo markers already in the scene into the selected library. It then destroys
 * those markers and creates one new marker per level. 删除关卡后刷新 rebuilds from the list alone, so
 * levels removed from 当前关卡库 are not brought back by their old markers.
 */
using ixlabex;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditPveTournament : MonoBehaviour {
    public static bool bLoaded = false;
    /// <summary>
    /// After Refresh this refers to the same list object as 活动关卡库[关卡库索引], so edits through either
    /// name are shared.
    /// </summary>
    public static List<活动特殊关卡> 当前关卡库 = new List<活动特殊关卡>();
    public static int 关卡索引 = 0;
    public static int 关卡库索引 = 0;
    public static int 固定关卡索引 = 0;
    public static Dictionary<int, List<活动特殊关卡>> 活动关卡库 = new Dictionary<int, List<活动特殊关卡>>();
    public static Dictionary<int, List<int>> 活动关卡列表 = new Dictionary<int, List<int>>();
    public static string 当前关卡库包含关卡 = string.Empty;
    public Image 地图背景图;
    public static GameObject 当前关卡Obj;
    public Transform parTrans;
    public Transform 地图Trans;
    public GameObject prefabPveTourItem;
    public List<PveTourItem> 固定关卡 = new List<PveTourItem>();

    void Start() {

    }

    public void init() {

    }

    public void Refresh() {
        PveTourItemInfo[] list = FindObjectsOfType<PveTourItemInfo>();
        // The indexer below needs an entry for 关卡库索引 to exist already; this check covers only a
        // null dictionary.
        if (活动关卡库 == null) return;
        if (活动关卡库[关卡库索引] == null) {
            // A null library is replaced with an empty list, which 当前关卡库 then points at.
            活动关卡库[关卡库索引] = new List<活动特殊关卡>();
        }
        当前关卡库 = 活动关卡库[关卡库索引];
        for (int i = 0; i < list.Length; i++) {
            // Contains keeps a level that is already in the library from being added a second time
            // when its marker is collected.
            if (!活动关卡库[关卡库索引].Contains(list[i]._关卡)) {
                活动关卡库[关卡库索引].Add(list[i]._关卡);
            }
            // Markers are destroyed at once rather than at frame end, so the rebuilt set below is
            // the only one left in the scene.
            DestroyImmediate(list[i].gameObject);
        }
        for (int i = 0; i < 当前关卡库.Count; i++) {
            GameObject newObject = Instantiate(Resources.Load("Prefabs/PveTourItemInfo")) as GameObject;
            PveTourItemInfo instance = newObject.GetComponent<PveTourItemInfo>();
            // This is set before the component check, so it can point at an object without
            // PveTourItemInfo. When 关卡索引 is not below Count, it keeps its previous object.
            if (i == 关卡索引) {
                当前关卡Obj = newObject;
            }
            if (instance == null) continue;
            instance.transform.SetParent(parTrans);
            instance._关卡 = 当前关卡库[i];
            // The default icon name is written back into the level data itself, not just into the
            // marker.
            if (instance._关卡.图标名称.Equals(string.Empty)) { instance._关卡.图标名称 = "warmap_map0_boss"; }
            // For example, library 2 and level 编号 15 give the name 关卡库2_15.
            newObject.name = "关卡库" + 关卡库索引 + "_" + instance._关卡.编号;
            // The coordinates are applied after SetParent, so they are local to parTrans.
            instance.transform.localPosition = new Vector2(instance._关卡.坐标X, instance._关卡.坐标Y);
            instance.transform.localScale = Vector3.one;
            instance.imageIcon.sprite = CustomResources.GetSpriteByName(instance._关卡.图标名称);
            instance.imageIcon.SetNativeSize();
        }
    }

    /// <summary>
    /// Unlike Refresh, scene markers are not merged back, so only the levels still in 当前关卡库 get a
    /// marker.
    /// </summary>
    public void 删除关卡后刷新() {
        PveTourItemInfo[] list = FindObjectsOfType<PveTourItemInfo>();
        for (int i = 0; i < list.Length; i++) {
            DestroyImmediate(list[i].gameObject);
        }
        for (int i = 0; i < 当前关卡库.Count; i++) {
            GameObject newObject = Instantiate(Resources.Load("Prefabs/PveTourItemInfo")) as GameObject;
            PveTourItemInfo instance = newObject.GetComponent<PveTourItemInfo>();
            if (i == 关卡索引) {
                当前关卡Obj = newObject;
            }
            if (instance == null) continue;
            instance.transform.SetParent(parTrans);
            instance._关卡 = 当前关卡库[i];
            if (instance._关卡.图标名称.Equals(string.Empty)) { instance._关卡.图标名称 = "warmap_map0_boss"; }
            newObject.name = "关卡库" + 关卡库索引 + "_" + instance._关卡.编号;
            instance.transform.localPosition = new Vector2(instance._关卡.坐标X, instance._关卡.坐标Y);
            instance.transform.localScale = Vector3.one;
            instance.imageIcon.sprite = CustomResources.GetSpriteByName(instance._关卡.图标名称);
            instance.imageIcon.SetNativeSize();
        }
    }


}
