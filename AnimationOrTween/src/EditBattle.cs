/*
 * Displays one map of one battle. The static warIndex and mapIndex choose the entry of 所有战役 and
 * the map within it. Refresh sets the background sprite and spawns a BattleItem for each level on
 * that map. It runs on Start and can be called again after the indices change.
 */
#region Using Directives

using System.Collections.Generic;

using ixlabex;

using UnityEngine;
using UnityEngine.UI;
#endregion

public class EditBattle : MonoBehaviour {

	#region Variables Declaration
	public Image 地图背景图;

	public static bool bLoaded = false;

	public static List<战役> 所有战役 = new List<战役>();

	public static int warIndex = 0;
	public static int mapIndex = 0;
	#endregion

	#region Methods Declaration
	private void Start () {
		Refresh();
	}

	// Update is called once per frame
	private void Update () {
	
	}

	public void Refresh() {

		this.地图背景图.sprite = CustomResources.GetSpriteByName(EditBattle.所有战役[EditBattle.warIndex].地图列表[EditBattle.mapIndex].背景图精灵名);
		
		// Existing BattleItems are destroyed immediately rather than at the end of the frame, so a
		// repeated Refresh replaces the old markers instead of adding to them.
		BattleItem[] items = FindObjectsOfType<BattleItem>();
		foreach (BattleItem item in items)
		{
			DestroyImmediate(item.gameObject);
		}
		

		for (int i = 0; i < 所有战役 [EditBattle.warIndex].地图列表[EditBattle.mapIndex].关卡列表.Count; i++) {
			关卡 关卡信息 = 所有战役 [EditBattle.warIndex].地图列表[EditBattle.mapIndex].关卡列表 [i];
			GameObject go = Instantiate (Resources.Load ("Prefabs/PrefabBattle")) as GameObject;
			go.transform.SetParent (this.地图背景图.transform.parent);
			go.name = 关卡信息.名称;
			BattleItem show = go.GetComponent<BattleItem>();
            show._关卡 = 关卡信息;
			show.transform.localPosition = new Vector2 (show._关卡.坐标X, show._关卡.坐标Y);
			show.transform.localScale = Vector3.one;
			show.imageIcon.sprite = CustomResources.GetSpriteByName(show._关卡.图标名称);
			show.imageIcon.SetNativeSize ();
			show.完成次数.text = "0/" + show._关卡.完成所需通关次数;
			show.imageProgressBG.gameObject.SetActive (true);
		}
	}
	#endregion

}
