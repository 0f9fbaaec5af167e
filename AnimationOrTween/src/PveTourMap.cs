/*
 * Draws a UI graphic from a sprite asset's texture, and lays out one button per level of a battle
 * map. SpriteGraphic takes its texture from m_spriteAsset.texSource and falls back to the white
 * texture when the asset or its texture is null; its empty OnEnable and size-change overrides stop
 * the base behaviour from running there. PveTourMap keeps listBattleItems the same length as
 * map.关卡列表, then gives each item its level, the player's record and a position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ixlabex;
using ProtoBuf;

public class SpriteGraphic : MaskableGraphic
{
	public SpriteAsset m_spriteAsset;

	protected override void OnEnable()
	{
	}

	protected override void OnRectTransformDimensionsChange()
	{

	}

	public override Texture mainTexture
	{
		get 
		{
			if (m_spriteAsset == null)
				return s_WhiteTexture;
			if (m_spriteAsset.texSource == null)
				return s_WhiteTexture;
			return m_spriteAsset.texSource;
		}
	} 

	/// <summary>
	/// `new` hides the protected base method with a public one that only calls it, so other code
	/// can force a material update.
	/// </summary>
	new public void UpdateMaterial()
	{
		base.UpdateMaterial();
	}
}

public class PveTourMap : MonoBehaviour {
	/// <summary>
	/// 关卡图片背景
	/// </summary>
	public Image ImageBG;
	/// <summary>
	/// Battle组件
	/// </summary>
	private GameObject PrefabBattleItem;
	/// <summary>
	/// 战役ID
	/// </summary>
	public int WarMapID;
	/// <summary>
	/// 当前地图信息
	/// </summary>
	public 战役地图 map = null;
	/// <summary>
	/// 关卡打造活动特殊关卡列表
	/// </summary>
	public List<活动特殊关卡> 活动关卡列表;
	/// <summary>
	/// 活动战斗按钮图片
	/// </summary>
	private List<BattleItem> listBattleItems = new List<BattleItem>();
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 播客解锁特效
	/// </summary>
	public void PlayUnlockEffect(float delay)
	{
		foreach (BattleItem item in listBattleItems) {
			item.PlayUnlockEffect(delay);
		}
	}

	/// <summary>
	/// 刷新
	/// </summary>
	public void Refresh()
	{
		// Nothing happens until a map has been assigned.
		if (map == null)
			return;
		if(PrefabBattleItem == null)
		{
			// The prefab is loaded on the first refresh that needs it and then reused.
			PrefabBattleItem = CustomResources.GetPrefabByName ("PrefabBattle");
		}
		// The pool grows or shrinks to match the level count. With 5 levels and 3 items, 2 are
		// spawned. With 2 levels and 5 items, indices 2 to 4 are destroyed and RemoveRange(2, 3)
		// drops them.
		if (listBattleItems.Count < map.关卡列表.Count) 
		{
			int spawnNum = (map.关卡列表.Count - listBattleItems.Count);
			for (int i = 0; i < spawnNum; i++) {
				GameObject goBattleItem = Instantiate (PrefabBattleItem) as GameObject;
				listBattleItems.Add (goBattleItem.GetComponent<BattleItem> ());
			}
		} else if (listBattleItems.Count > map.关卡列表.Count) 
		{
			for (int i = map.关卡列表.Count; i < listBattleItems.Count; i++) {
				GameObject.Destroy (listBattleItems [i].gameObject);
			}
			listBattleItems.RemoveRange (map.关卡列表.Count, listBattleItems.Count - map.关卡列表.Count);
		}
		for (int i = 0; i < map.关卡列表.Count; i++) {
			BattleItem battleItem = listBattleItems [i];
			battleItem._关卡 = map.关卡列表 [i];
			// The record is looked up with Player.当前战役.编号, not with WarMapID.
			battleItem.关卡记录 = Player.获取玩家关卡记录(Player.当前战役.编号, battleItem._关卡.编号);

			battleItem.transform.SetParent (this.transform);
			// The level's coordinates are local to this map, because the item has just been
			// parented here.
			battleItem.transform.localPosition = new Vector3(battleItem._关卡.坐标X, battleItem._关卡.坐标Y);
			battleItem.transform.localScale = Vector3.one;

			battleItem.Refresh ();
		}
	}

}
