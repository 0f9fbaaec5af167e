/*
 * Static entry point for modal dialogs. ShowMessage clones the prefab held by the scene instance
 * and hands the texts and callbacks to its MessageBoxWin. It also sets isShow, so later calls are
 * ignored until that window closes and clears the flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    [SerializeField]
    private GameObject MessageBoxPrefab;

    private static MessageBox Instance = null;
    
    /// <summary>
    /// Cleared only by MessageBoxWin.CloseWin. While it is true, ShowMessage returns without
    /// showing anything.
    /// </summary>
    public static bool isShow = false;

    public static MessageBox Instance_
    {
        get { return Instance; }
    }
    public Button cancel;

    public static MessageBoxWin winBox;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 弹出消息框
    /// </summary>
    public static void ShowMessage(string titleInfo, string messageInfo, MessageBoxButtonChoice mode = MessageBoxButtonChoice.Ok, UnityAction onOkEvent = null, UnityAction onCancelEvent = null)
    {
        if (isShow)
        {
            return;
        }
        // Needs a MessageBox whose Awake has run, because the prefab is read through Instance. The
        // clone is activated at zero scale.
        GameObject temp = GameObject.Instantiate(Instance.MessageBoxPrefab) as GameObject;
        temp.transform.localScale = Vector3.zero;
        winBox = temp.GetComponent<MessageBoxWin>();
        Instance.cancel = winBox.cancelBtn;
        winBox.ShowMessage(titleInfo, messageInfo, mode, onOkEvent, onCancelEvent);
        temp.SetActive(true);

        isShow = true;
    }

   
}
