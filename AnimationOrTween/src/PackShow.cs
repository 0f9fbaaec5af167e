/*
 * Drives a pack card that flies off screen when clicked. Awake caches the tweens, the
 * RaceBg/CardBtn button and the resting pose, and OnEnable resets the tweens, pose and flags to
 * it. Refresh fills the card fields as PackDetail does and clears isCanClick, so CardOnClick does
 * nothing until other code sets it. A click plays a 0.5 s move tween whose finish sets isPlayTween
 * and calls posFinish; CardReset restores the pose.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class PackShow : CardBase {

	public bool beginTime = false;//倒计时开始
	
	private Button CardBtn;
	public Sprite mImage;
	public TweenPosition CardTweenPos;
	public TweenRotation CardTweenRota;
	Vector3 mPos;
	Quaternion mRotation;
	Vector3 mRota;
	public bool isPlayTween = false;

	private bool isOverstep = false;

	[HideInInspector]
	public bool isCanClick = false;
	private float deltaTime = 0.1f;

	// Use this for initialization
	void Awake () {
		OnAwake();

		CardTweenPos = GetComponent<TweenPosition>();
		CardTweenRota = GetComponent<TweenRotation>();

		CardBtn = transform.FindChild ("RaceBg/CardBtn").GetComponent<Button>();

		mPos = transform.localPosition;
		// World rotation and local Euler angles are both kept; OnEnable applies both, and the
		// Euler one is applied last.
		mRotation = transform.rotation;
		mRota = transform.localEulerAngles;

		CardTweenRota.duration = 0.1f;
	}

	protected override void OnAwake(){
		base.OnAwake ();
	}

	void OnEnable(){
		CardTweenPos.ResetToBeginning ();
		CardTweenRota.ResetToBeginning ();
		CardTweenPos.from = mPos;
		// The rotation tween's from and to share the resting z, so the tween doesn't change z.
		CardTweenRota.from.z = mRota.z;
		CardTweenRota.to.z = mRota.z;

		transform.localPosition = mPos;
		transform.rotation = mRotation;
		transform.localEulerAngles = mRota;
		
		isOverstep = false;
		isPlayTween = false;

	}
	// Use this for initialization
	void Start () {
		CardBtn.onClick.AddListener(CardOnClick);
		
	}
	
	public void Refresh(CardInfo card, bool b, int index){
		
		
		cardInfo = card;
		CostText.text = cardInfo.dCardInfo.Cost + string.Empty;
		
		
		if(cardInfo.dCardInfo.类型 == 卡牌类型.辅助) {
			//容器牌没有基础属性的显示
			ATKNumText.enabled = false;
			HPNumText.enabled = false;
			AttackIcon.enabled = false;
			LifeIcon.enabled = false;
		}
		else {
			ATKNumText.enabled = true;
			HPNumText.enabled = true;
			AttackIcon.enabled = true;
			LifeIcon.enabled = true;
			ATKNumText.text = cardInfo.攻击 + string.Empty;
			HPNumText.text = cardInfo.生命 + string.Empty;
		}
		
		InfoText.text = (Regex.Unescape(cardInfo.dCardInfo.描述));
		NameText.text = cardInfo.dCardInfo.Name;
		
		Icon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵);
		Icon.SetNativeSize();
		Icon.rectTransform.pivot = new Vector2(Icon.sprite.pivot.x / Icon.sprite.rect.size.x, Icon.sprite.pivot.y / Icon.sprite.rect.size.y);
		Icon.rectTransform.anchoredPosition = Vector2.zero;
		RarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)cardInfo.dCardInfo.稀有度);
		RaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)cardInfo.dCardInfo.种族);
		
		RaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)cardInfo.dCardInfo.种族);
		RaceDescIcon.SetNativeSize();

		isCanClick = false;
	}
	
	public void CardOnClick(){
		if (isCanClick) {
			// to.x grows by 1800 on each accepted click; OnEnable resets only from, so nothing
			// shown here lowers it.
			CardTweenPos.to.x += 1800;
			CardTweenPos.duration = 0.5f;
			CardTweenPos.ResetToBeginning();
			// Clearing first keeps callbacks from earlier clicks from firing again on this run.
			CardTweenPos.onFinished.Clear();
			CardTweenPos.SetOnFinished (() =>
			                            {
				isPlayTween = true;
				posFinish();
			});
			CardTweenPos.PlayForward();

		}
	}

	public void posFinish(){
		if (ShopControl.Instance != null) {
		}
	}

	public void CardReset(){
		transform.localPosition = mPos;
		transform.rotation = mRotation;
		((UnityEngine.Behaviour)CardTweenRota).enabled = false;
		CardTweenPos.onFinished.Clear();
	}
	
}
