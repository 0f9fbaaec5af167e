/*
 * Fills a card view from a CardInfo and, when isRepeat is true, shows an over-limit label with the
 * crystal amount plus a mask. Awake finds the IsOverStep and Mask children that Refresh uses, so
 * Refresh must run after Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class PackDetail : CardBase {
	private Text isOverStep;
	private GameObject OverStepMask;	
	void Awake(){
		OnAwake();
		isOverStep = transform.FindChild("IsOverStep").GetComponent<Text>();
		OverStepMask = transform.FindChild("Mask").gameObject;
	}
	protected override void OnAwake(){
		base.OnAwake();
	}

	// Use this for initialization
	void Start () {
	
	}
	

	public void Refresh(CardInfo card, bool isRepeat){
						cardInfo = card;
						CostText.text = cardInfo.dCardInfo.Cost + string.Empty;
		// 辅助 type cards hide attack and health; other types show them again, undoing a hide left
		// by an earlier Refresh.
		if(cardInfo.dCardInfo.类型 == 卡牌类型.辅助) {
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
		// The pivot becomes the sprite's pivot over its size, e.g. (64, 32) in a 128×128 sprite
		// gives (0.5, 0.25), so the art's own pivot lands on the anchor.
		Icon.rectTransform.pivot = new Vector2(Icon.sprite.pivot.x / Icon.sprite.rect.size.x, Icon.sprite.pivot.y / Icon.sprite.rect.size.y);
		Icon.rectTransform.anchoredPosition = Vector2.zero;
						RarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)cardInfo.dCardInfo.稀有度);
						// Sprite names end in the enum's number, e.g. a 种族 value of 2 gives
						// card_bg_02.
						RaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)cardInfo.dCardInfo.种族);
						RaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)cardInfo.dCardInfo.种族);
						RaceDescIcon.SetNativeSize();
		if (isRepeat) {
			isOverStep.text = ("超出上限\n转化为" + Global.ShopBuyCardInfo.ExchangeCrystalRate[card.dCardInfo.稀有度.ToString()] + "水晶").ToString();
			isOverStep.enabled = true;
			OverStepMask.gameObject.SetActive (true);
		} else {
			isOverStep.enabled = false;
			OverStepMask.gameObject.SetActive (false);
		}
				}
}
