/*
 * One island icon for a 关卡 on the war map. Refresh picks the sprite, sizes the progress badge by
 * the icon name's suffix, and sets lock, progress text, flag and boss visibility. It uses 关卡记录
 * when one exists, or else wins summed from another 战役. Update copies imageIcon's colour to the
 * boss image each frame, and also to the progress background and text while the flag is hidden, so
 * a dark lock tint or the unlock fade spreads to them. When Refresh sees a locked item become
 * unlocked, it arms isPlayUnlockEffect, which PlayUnlockEffect later consumes. OnClick shows the
 * unlock condition while locked, or else opens the battle description.
 */
using UnityEngine;
using UnityEngine.UI;
using ixlabex;

public class BattleItem : MonoBehaviour {

	[SerializeField]
	public	 Image imageIcon;
    [SerializeField] 
    public Image imageProgressBG;
    [SerializeField] 
    public Text 完成次数;

    public TweenColor tcImage;

    public 关卡 _关卡;          // 关卡
	public 玩家关卡记录 关卡记录; // 玩家关卡记录

	/// <summary>
	/// Set only in Refresh's key-unlock branch and kept between calls, so a later Refresh can
	/// detect the change from locked to unlocked.
	/// </summary>
	private bool isLock = false;       // 是否解锁
	
	public bool isPlayUnlockEffect = false;
	/// <summary>
	/// Fetched in Awake from the child named "tip"; if that child is missing, GetComponent is
	/// called on null and throws.
	/// </summary>
	private TweenScale 关卡TipSacle;

	public Image imageFlag;
	public Image imageBoss;

	/// <summary>
	/// Recomputed in Refresh and shown as progress in OnClick's unlock message.
	/// </summary>
	public int 本战役小岛胜利次数; //没有本小岛记录时需要计算

	void Awake(){
		关卡TipSacle = transform.FindChild ("tip").GetComponent<TweenScale> ();

	}

	void Start () {
	}

	void Update ()
	{
		// Runs every frame, so any tint or tween on imageIcon is mirrored onto the boss image.
		imageBoss.color = new Color (imageIcon.color.r, imageIcon.color.g,imageIcon.color.b,imageIcon.color.a);

		if (!imageFlag.gameObject.activeSelf) {
			imageProgressBG.color = 完成次数.color = imageBoss.color;
		}
	}

    // 刷新关卡图标
	public void Refresh()
	{
		if (Player.当前战役 == null) {
			return;
		}

		imageIcon.sprite = CustomResources.GetSpriteByName(_关卡.图标名称);
		imageIcon.SetNativeSize ();   // 没有绿色挑战数进度条时----全尺寸小岛
		// Badge layout by suffix: "boss" uses scale 1 at y -160, "m" uses 0.9 at y -115, and any
		// other name uses 0.8 at y -85.
		if (_关卡.图标名称.EndsWith ("boss")) {
			imageFlag.SetNativeSize ();
			imageProgressBG.rectTransform.localScale = Vector3.one;
			imageProgressBG.transform.localPosition = new Vector2(0, -160);
		}
		else if (_关卡.图标名称.EndsWith ("m")) {
			imageFlag.SetNativeSize ();
			imageProgressBG.rectTransform.localScale = new Vector3(0.9f,0.9f,0.9f);
			imageProgressBG.transform.localPosition = new Vector2(0, -115);
		} else {
			imageFlag.SetNativeSize ();
			imageProgressBG.rectTransform.localScale = new Vector3(0.8f,0.8f,0.8f);
			imageProgressBG.transform.localPosition = new Vector2(0, -85);
		} 

		if (_关卡.关卡图标显示卡牌编号 > 0) {
			dCard card = DBtools.GetCardMod (_关卡.关卡图标显示卡牌编号);
			if (card != null) {
				imageBoss.sprite = CustomResources.GetSpriteByName (card.图片精灵);

				imageBoss.SetNativeSize();

				// Converts the sprite's pixel pivot into a 0–1 pivot: pivot (50,20) in a 100x80
				// sprite gives (0.5,0.25), so the image is anchored where the sprite itself
				// pivots.
				imageBoss.rectTransform.pivot = new Vector2(imageBoss.sprite.pivot.x / imageBoss.sprite.rect.size.x,   //关卡图标显示卡牌编号  boss符号起始位置
				                                     imageBoss.sprite.pivot.y / imageBoss.sprite.rect.size.y);
			}
		}

		if (关卡记录 == null) {

			if (_关卡.挑战需完成的关卡数 > 0) {            // 战役 钥匙解锁

				// Reset on each Refresh so repeated calls don't keep adding to the sum.
				本战役小岛胜利次数 = 0;

				if (_关卡.挑战需完成的战役编号 > 0)       // 任意战役 小岛胜利次数 < 需要胜利次数 
                {    
					玩家战役记录 战役记录 = Player.获取玩家战役记录(_关卡.挑战需完成的战役编号);
					战役 requiredWar = PveDB.获取战役(_关卡.挑战需完成的战役编号);

					if(战役记录 != null && requiredWar != null){

						// Each record adds its wins capped at that 关卡's 完成所需通关次数: with a
						// requirement of 3, 5 wins add 3 and 2 wins add 2.
						foreach(玩家关卡记录 关卡记录_ in 战役记录.关卡记录列表){	
                            int 完成次数 = requiredWar.获取关卡(关卡记录_.编号).完成所需通关次数;
							if(关卡记录_.小岛胜利次数 < 完成次数){

								本战役小岛胜利次数 += 关卡记录_.小岛胜利次数;
							}
							else {
								本战役小岛胜利次数 += 完成次数;
							}
						}
					}
				}

				imageIcon.sprite = CustomResources.GetSpriteByName(_关卡.图标名称);
				imageIcon.SetNativeSize();

				// Stays locked while the capped sum is below 挑战需完成的关卡数; if the 战役 number is 0 or
				// either lookup returns null, the sum stays 0.
				if ( 本战役小岛胜利次数 < _关卡.挑战需完成的关卡数) {   // 战役 钥匙解锁   // 任意战役

					imageIcon.color = new Color(0.06f,0.06f,0.06f,0.75f); 
					imageProgressBG.gameObject.SetActive(false);
					imageFlag.gameObject.SetActive(false);
					imageBoss.gameObject.SetActive(false);

					isLock = true;
				}
				else {									 // 解锁   
                    // With no record yet, progress starts at 0.
                    完成次数.text = "0/" + _关卡.完成所需通关次数;  
                    imageProgressBG.gameObject.SetActive(true);
					imageFlag.gameObject.SetActive(false);
					imageBoss.gameObject.SetActive(false);
					if (_关卡.关卡图标显示卡牌编号 > 0) {
						imageBoss.gameObject.SetActive(true);
					}

					// isLock can only be true here if an earlier Refresh found this item locked.
					if (isLock)   // 由锁定变为解锁，播放解锁特效
					{
						isPlayUnlockEffect = true;
						// Only the first item to unlock sets WarMap's flag and scroll offset;
						// later ones leave them as they are.
						if(!WarMap.Instance.isPlayUnlockEffect){
							WarMap.Instance.isPlayUnlockEffect = true;
							WarMap.Instance.iUnlockMoveX = 960-transform.parent.localPosition.x - _关卡.坐标X;
						}
					}
					
					isLock = false;	
				}
            }
            else   // 战役 基本战役
            {

                完成次数.text = "0/" + _关卡.完成所需通关次数;

                imageFlag.gameObject.SetActive(false);
                imageBoss.gameObject.SetActive(false);

                if (_关卡.关卡图标显示卡牌编号 > 0)
                {
                    imageBoss.gameObject.SetActive(true);
                }
            }
        }
        else  // 有记录  那肯定已经解锁---战役
        {

            // Caps the displayed count: 5 wins against 3 required shows "3/3", and 2 wins shows
            // "2/3".
            完成次数.text = 关卡记录.胜利次数 > _关卡.完成所需通关次数 ? _关卡.完成所需通关次数 + "/" + _关卡.完成所需通关次数 : 关卡记录.胜利次数 + "/" + _关卡.完成所需通关次数;

            if (关卡记录.胜利次数 >= _关卡.完成所需通关次数) {
			
					imageProgressBG.gameObject.SetActive(false);
					imageFlag.gameObject.SetActive(true);
					imageBoss.gameObject.SetActive(false);
				

			}
			else{
					imageFlag.gameObject.SetActive(false);
					imageBoss.gameObject.SetActive(false);
					if(_关卡.关卡图标显示卡牌编号 > 0){
						imageBoss.gameObject.SetActive(true);
					}
				}

        }
            // Applied on every path that gets past the 当前战役 check.
            imageBoss.transform.localScale = Vector3.one * 1.3f;
	}

	// 点击关卡
	public void OnClick()         
	{
		// Finds WarMap by scene path and returns silently if the object or its component is
		// absent.
		GameObject goWarMap = GameObject.Find("ScenePVE/Canvas/goWarMap");
		
		if(goWarMap == null){
			return;
		}
		
		WarMap componentWarMap = goWarMap.GetComponent<WarMap>();
		if(componentWarMap == null ){
			return;
		}

		if (关卡记录 == null) {
			// The lock check applies only when there is no record; a recorded 关卡 always opens.
			if(isLock){
				int n = 0;
				战役 requiredWar = PveDB.获取战役(_关卡.挑战需完成的战役编号);
				if(requiredWar != null){
					n = requiredWar.总挑战数;
				}

                MessageBox.ShowMessage ("解锁条件", 
					System.Text.RegularExpressions.Regex.Unescape(string.Format("<size=40>本战役小岛通关总次数<color=#00ff00>{0}</color>\n\n(当前进度：{1})</size>",
				           _关卡.挑战需完成的关卡数, 本战役小岛胜利次数 + "/" + _关卡.挑战需完成的关卡数 )),
				                       MessageBoxButtonChoice.Ok, null, null);
				MessageBox.winBox.message.alignment = TextAnchor.MiddleCenter;	
				
				return;
			}
		}
		
		// Hides the guide overlay while 玩家历程 is below 19.
		if(UITool.玩家历程 < 19 && Guide.Instance != null){
			Guide.Instance.Main.SetActive(false);
		}


        componentWarMap.ShowBattleDesc(_关卡);
	}
	
	public void PlayUnlockEffect(float delay){
		
		// One-shot: the flag is cleared here, so further calls do nothing until Refresh arms it
		// again.
		if (!isPlayUnlockEffect) {
			return;
		}
		isPlayUnlockEffect = false;

		
		tcImage.delay = delay;    //溶解
		tcImage.duration = 1f;
		// Fades from the current (dark) icon colour to opaque white over one second after delay,
		// and Update passes the fade to the other images.
		tcImage.from = imageIcon.color;
		tcImage.to = new Color (1, 1, 1, 1);
		tcImage.ResetToBeginning ();	
		tcImage.PlayForward ();
	}

	public void PlayUnlockEffect2(){
	


	}
}
