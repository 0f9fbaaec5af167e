/*
 * Lays out the stage markers of one campaign map. Refresh resizes a pool of BattleItem instances
 * to match the map's stage list, binds each item to its stage and the player's record for it,
 * places it at the stage's coordinates, and refreshes it. PlayUnlockEffect forwards one delay to
 * every pooled item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 战役地图明细项
/// </summary>
public class WarMapItem : MonoBehaviour
{
    /// <summary>
    /// 地图对象
    /// </summary>
    public Image ImageBG;

    /// <summary>
    /// 预置体
    /// </summary>
    private GameObject PrefabBattleItem;

    /// <summary>
    /// 战役地图ID
    /// </summary>
    public int WarMapID;

    /// <summary>
    /// 地图数据
    /// </summary>
    public ixlabex.战役地图 map;

    /// <summary>
    /// 关卡列表
    /// </summary>
    private List<BattleItem> listBattleItems = new List<BattleItem>();

    /// <summary>
    /// 启动
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 播放解锁关卡动画
    /// </summary>
    /// <param name="delay"></param>
    public void PlayUnlockEffect(float delay)
    {
        foreach (var item in listBattleItems)
        {
            item.PlayUnlockEffect(delay);
        }
    }

    /// <summary>
    /// 刷新关卡列表
    /// </summary>
    public void Refresh()
    {
        // With no map assigned, the pool and its items are left as they are.
        if (map == null)
        {
            return;
        }

        // The prefab is loaded lazily on the first Refresh that has a map.
        if (PrefabBattleItem == null)
        {
            PrefabBattleItem = CustomResources.GetPrefabByName("PrefabBattle");
        }

        // The pool only grows by the shortfall. For example, 2 items and 5 stages creates 3 new
        // items.
        if (listBattleItems.Count < map.关卡列表.Count)
        {
            int createCount = map.关卡列表.Count - listBattleItems.Count;

            for (int i = 0; i < createCount; i++)
            {
                var pref = Object.Instantiate<GameObject>(PrefabBattleItem);
                listBattleItems.Add(pref.GetComponent<BattleItem>());
            }
        }
        else if (listBattleItems.Count > map.关卡列表.Count)
        {
            // Surplus items are destroyed and their references removed. For example, 5 items and 3
            // stages destroys indices 3 and 4, then RemoveRange(3, 2). Destroy itself completes at
            // the end of the frame.
            for (int i = map.关卡列表.Count; i < listBattleItems.Count; i++)
            {
                Destroy(listBattleItems[i].gameObject);
            }

            listBattleItems.RemoveRange(map.关卡列表.Count, listBattleItems.Count - map.关卡列表.Count);
        }

        for (int i = 0; i < map.关卡列表.Count; i++)
        {
            BattleItem item = (BattleItem)listBattleItems[i];
            item._关卡 = map.关卡列表[i];
            // The record is looked up with Player.当前战役's number rather than the map's, so that
            // campaign has to be the one this map belongs to.
            item.关卡记录 = Player.获取玩家关卡记录(Player.当前战役.编号, item._关卡.编号);

            item.transform.SetParent(this.transform);
            // The stage coordinates are used as the local position under this map object after
            // reparenting.
            item.transform.localPosition = new Vector2(item._关卡.坐标X, item._关卡.坐标Y);
            item.transform.localScale = Vector3.one;

            item.Refresh();
        }
    }
}
