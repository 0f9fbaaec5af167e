using UnityEngine;
using UnityEngine.UI;
using ixlabex;
using Svr;

/// <summary>
/// 弹出信息窗口
/// </summary>
public class GMDialog : MonoBehaviour {
    public static GMDialog Instance;

    /// <summary>
    /// 提示信息
    /// </summary>
    public Text dialogInfo;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button CloseBtn;

    /// <summary>
    /// Hidden on wake. Instance points to the last dialog that awoke.
    /// </summary>
    void Awake() 
    {
        Instance = this;
        gameObject.SetActive(false);
        CloseBtn.onClick.AddListener(()=> { gameObject.SetActive(false); });
    }

    void Start () {
	}

    /// <summary>
    /// 设置提示信息
    /// </summary>
    /// <param name="info"></param>
    public void showDialog(string info) {
        dialogInfo.text = info;
    }
}
