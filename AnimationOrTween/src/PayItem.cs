/*
 * Shows one shop product from a 商品信息 record; BuyOnClick sends the ProductID stored by Refresh to
 * PaySystem.购买商品, so Refresh must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using ixlabex;

public class PayItem : MonoBehaviour {
	商品信息 productInfo;
	public Text titleName;
	public Image PayBg;
	public GameObject bottomIcon;
	public Image discountIcon;
	public Image Icon;
	public Text DescText;
	public Button payBtn;
	public Text payPrice; 
	public Text diamondNum;
	// Use this for initialization
	void Start () {
	
	}
	
	public void Refresh(商品信息 _productInfo){
		productInfo = _productInfo;
		titleName.text = productInfo.ProductName;
		DescText.text = productInfo.DescText;
		Icon.sprite = CustomResources.GetSpriteByName(_productInfo.IconName);
		Icon.SetNativeSize();
		// Only the product named 周卡 gets the 每天可领 prefix before its diamond count.
		if(productInfo.ProductName.Equals("周卡")){
			diamondNum.text = "每天可领" + _productInfo.Diamond;
		}else{
			diamondNum.text = _productInfo.Diamond + string.Empty;
		}
		// Price is in hundredths: 600 shows as ￥6.00.
		payPrice.text = "￥"+(productInfo.Price / 100f).ToString("F2") ;

		// A null or empty DiscountIcon hides bottomIcon, and discountIcon keeps its last sprite.
		if(_productInfo.DiscountIcon != null && !_productInfo.DiscountIcon.Equals(string.Empty)){
			discountIcon.sprite = CustomResources.GetSpriteByName(_productInfo.DiscountIcon);
			bottomIcon.SetActive(true);
		}else{
			bottomIcon.SetActive(false);
		}
	}
	
	public void BuyOnClick(){
		PaySystem.购买商品(productInfo.ProductID);
	}
}
