/*
 * Plays a card-pack opening: 初始化 sets the pack sprite, fills five cards and starts Go, which waits
 * 0.5 s, fires the "ok" trigger on nwa, waits 2 s and calls Begin to expose Cards[0] as
 * NextCardGo. Each NextCard call advances nextindex, exposes the next card (or null after the last
 * one) and starts MoveNc. Start drops music volume to 0.2 and OnDisable sets it back to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CardPaskCt : MonoBehaviour
{
	public NewCardCt[] Cards;
	public Animator nwa;
	internal NewCardCt NextCardGo;
	int nextindex = 0;
	public Button OK;
	public ParticleSystem[] ps;
	public SpriteRenderer 卡包图;

	// Use this for initialization
	void Start ()
	{
		foreach (var p in ps) {
			p.randomSeed = (uint)Random.Range (0, 455634);
		}
		OK.onClick.AddListener (OKend);
		AudioTool.SetBgmVol (0.2f);
	}

	void OnDisable ()
	{
		AudioTool.SetBgmVol (1);
	}

	public void 初始化 (Sprite 卡包图片, dCard[] 获得卡牌_稀有放后, bool[] 为全新卡牌, int[] 转换粉尘)
	{
		卡包图.sprite = 卡包图片;
		卡包图.enabled = true;
		// Only the first five entries are read, so Cards and all three arrays need at least five.
		for (int i = 0; i < 5; i++) {
			Cards [i].初始化 (获得卡牌_稀有放后 [i], 为全新卡牌 [i], 转换粉尘 [i]);
		}
		StartCoroutine (Go ());
	}

	IEnumerator Go ()
	{
		yield return new WaitForSeconds (0.5f);
		nwa.SetTrigger ("ok");
		yield return new WaitForSeconds (2);
		Begin ();
	}

	internal void NextCard ()
	{
		nextindex++;
		StartCoroutine (MoveNc ());
		if (nextindex >= Cards.Length) {
			NextCardGo = null;
		} else {
			NextCardGo = Cards [nextindex];
		}
	}

	IEnumerator MoveNc ()
	{
		Quaternion[] qa = new Quaternion[5];

		Quaternion[] qae = new Quaternion[5];
		for (int i = nextindex; i < 5; i++) {
			qa [i] = Cards [i].transform.localRotation;
			qae [i] = Quaternion.RotateTowards (qa [i], Quaternion.identity, 4);
		}
		float dt = 0.2f;
		while (dt > 0) {
			for (int i = nextindex; i < 5; i++) {
				// For 0.2 s each card sits dt*5 degrees from qae toward qa: 1 degree away at
				// first, 0 at the end.
				Cards [i].transform.localRotation = Quaternion.RotateTowards (qae [i], qa [i], dt * 5);
			}
			dt -= Time.deltaTime;
			yield return 0;
		}
		for (int i = nextindex; i < 5; i++) {
			Cards [i].transform.localRotation = qae [i];
		}
		// Cards up to and including nextindex turn upright, so once nextindex reaches 4 all five
		// are upright.
		for (int i = 0; i <= nextindex && i < 5; i++) {
			Cards [i].transform.localRotation = Quaternion.identity;
		}
	}

	internal bool 动画中 = true;
	void Begin ()
	{
		动画中 = false;
		NextCardGo = Cards [0];
	}

	public void OKend ()
	{
		Destroy (gameObject);
		//新手引导
		if (Guide.Instance != null && UITool.玩家历程==7) {
			GameMain.Instance.GameMainCanvasObj.SetActive (true);
			ShopControl.Instance.ShopCanvas.gameObject.SetActive (false);
			ShopControl.Instance.CameraObj.SetActive (false);
			ShopControl.Instance.OpenPackCanvasObj.SetActive (false);
			ScenePVE.Instance.CanvasPVE.gameObject.SetActive (true);

			Guide.Instance.更新进程 (7, new Vector2 (800, WarMap.Instance.deckBtnTran.localPosition.y), new Vector2 (350, 350),UITool.deltaTime,true,false);
			Guide.Instance.刷新手指 (new Vector2 (113f, -79f), false, new Vector2 ());
			Guide.Instance.刷新文字 (new Vector2 (570, -165), "获得了强力新卡牌\n快把它，加入你的卡组吧", false, new Vector2 ());
		} else {
			ShopControl.Instance.FinishOpenPack ();
		}
	}
}
