/*
 * Startup loader and loading-bar view. In Awake it reads the JSON configs under Resources/Config
 * into Global statics, chooses the language, builds the sensitive-word table, and then publishes
 * itself as Loading.Instance. Other code drives the bar through Change and ShowExplain, and shows
 * or hides the whole object with ShowLoadingBar and CloseLoadingBar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
	/// <summary>
	/// Stays null until Awake has finished InitConfig. A later Loading that wakes up replaces it.
	/// </summary>
	public static Loading Instance = null;
	[SerializeField]
	private RectTransform sliderTrans;
	[SerializeField]
	private RectTransform sliderParent;
	[SerializeField]
	private Text explain;

	public void Awake()
	{
		//初始化配置
		InitConfig();
		Instance = this;
		// The bar stays hidden until the first Change call.
		sliderParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// 显示读取进度条接口
	/// </summary>
	/// <param name="currentValue">当前值</param>
	/// <param name="maxValue">最大值</param>
	public void Change(float currentValue, float maxValue)
	{
		sliderTrans.gameObject.SetActive(true);
		sliderParent.gameObject.SetActive(true);
		// Example: the parent is 400 wide and Change(1, 4) is called. The value is 1/4 × 400 − 400
		// = −300, so the bar's max offset sits 300 units in from its max anchor.
		float value = (currentValue / maxValue) * sliderParent.sizeDelta.x;
		value = value - (sliderParent.sizeDelta.x);
		Vector2 v2 = new Vector2(value, sliderParent.sizeDelta.y);
		sliderTrans.offsetMax = v2;
	}

	public void ShowLoadingBar()
	{
		gameObject.SetActive(true);
	}

	public void ShowExplain(string info)
	{
		explain.text = info;
	}

	public void CloseLoadingBar()
	{
		gameObject.SetActive(false);
	}
	/// <summary>
	/// 第一次载入配置文件
	/// </summary>
	public void InitConfig()
	{
		//服务器版本配置文件
		TextAsset file = Resources.Load("Config/GlobalConfig") as TextAsset;
		GlobalConfig temp = JsonReader.Deserialize<GlobalConfig>(file.text);
		Global.LanguageFileName = temp.languageFileName;
        Global.ResourceConfFileName = temp.resourceConfFileName;
        Global.AssetServerPath = temp.assetServerPath;//1、正式服资源目录
        Global.AssetLocalPath = Application.streamingAssetsPath;//2、本地资源目录
        // GetInt returns 0 for a missing key. On first run the language is therefore taken from
        // the system language and stored, and a stored 0 is treated as unset.
        if (PlayerPrefs.GetInt(Global.Account + "systemLanguage") == 0)
        {
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese)
            {
                PlayerPrefs.SetInt(Global.Account + "systemLanguage", (int)LanguageEnum.Language_CN);
            }
            else
            {
                PlayerPrefs.SetInt(Global.Account + "systemLanguage", (int)LanguageEnum.Language_EN);
            }
        }
		Global.Language = (LanguageEnum)PlayerPrefs.GetInt(Global.Account + "systemLanguage");//3、语言设置
        // Runs after Global.Language is set, so the language file is loaded for the chosen
        // language.
        LanguageTool.LoadingLanguage();
		file = Resources.Load("Config/CardPackConfig") as TextAsset;
		Global.ShopPackInfo = JsonReader.Deserialize<CardPackConfig[]>(file.text);

		file = Resources.Load("Config/BuyCardsConfig") as TextAsset;
		Global.ShopBuyCardInfo = JsonReader.Deserialize<BuyCardsConfig>(file.text);

		file = Resources.Load("Config/RankListConfig") as TextAsset;
		Global.RankConfigInfo = JsonReader.Deserialize<RankListConfig[]>(file.text);

		file = Resources.Load("Config/TaskConfig") as TextAsset;
		Global.TaskConfigInfo = JsonReader.Deserialize<TaskConfig[]>(file.text);

		file = Resources.Load("Config/DeckConfig") as TextAsset;
		Global.deckConfig = JsonReader.Deserialize<DeckConfig>(file.text);

		file = Resources.Load("Config/SensitiveWords") as TextAsset;
		// Splits only on "\r\n". A file with bare "\n" line endings would become a single entry
		// holding every word.
		string[] tempW = file.text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
		for (int i = 0; i < tempW.Length; i++)
		{
			// Skips blank entries, including the empty one that follows a final line break.
			if (string.IsNullOrEmpty(tempW[i]))
				continue;
			// Words are grouped by their first character. The table is not cleared here, so each
			// further InitConfig call appends the same words again.
			Char d = tempW[i][0];
			if (Global.敏感字库.ContainsKey(d))
			{
				Global.敏感字库[d].Add(tempW[i]);
			}
			else
			{
				Global.敏感字库.Add(d, new List<string>());
				Global.敏感字库[d].Add(tempW[i]);
			}
		}
		Debug.Log(Global.deckConfig);
	}
}
