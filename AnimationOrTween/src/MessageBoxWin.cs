/*
 * One dialog window. ShowMessage sets the title and message and shows either the single okBtn2 (Ok
 * mode) or okBtn with cancelBtn (OkAndCancel). It adds the caller's callbacks to the buttons it
 * shows. Start adds CloseWin to all three buttons, so any click clears MessageBox.isShow and
 * destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageBoxWin : MonoBehaviour
{
    [SerializeField]
    private Button okBtn;
    [SerializeField]
    private Button okBtn2;
    [SerializeField]
    public Button cancelBtn;
    [SerializeField]
    private Text title;
    [SerializeField]
    public Text message;

    // Use this for initialization
    void Start()
    {
        okBtn.onClick.AddListener(CloseWin);
        okBtn2.onClick.AddListener(CloseWin);

        cancelBtn.onClick.AddListener(CloseWin);
    }

    public void ShowMessage(string titleInfo, string messageInfo, MessageBoxButtonChoice mode, UnityAction onOkEvent = null, UnityAction onCancelEvent = null)
    {
        title.text = titleInfo;
        message.text = messageInfo;
        // A mode other than these two leaves the buttons as the prefab set them.
        if (mode == MessageBoxButtonChoice.Ok)
        {
            okBtn2.gameObject.SetActive(true);
            okBtn.gameObject.SetActive(false);
            cancelBtn.gameObject.SetActive(false);
            if (onOkEvent != null)
            {
                // The callback is added here, before Start adds CloseWin, so on click it runs
                // before CloseWin.
                okBtn2.onClick.AddListener(onOkEvent);
            }
        }
        if (mode == MessageBoxButtonChoice.OkAndCancel)
        {
            okBtn.gameObject.SetActive(true);
            cancelBtn.gameObject.SetActive(true);
            okBtn2.gameObject.SetActive(false);
            if (onOkEvent != null)
            {
                okBtn.onClick.AddListener(onOkEvent);
            }
            if (onCancelEvent != null)
            {
                cancelBtn.onClick.AddListener(onCancelEvent);
            }
        }
    }



    void CloseWin()
    {
        MessageBox.isShow = false;
        // Destroying the window drops its listeners with it, so callbacks never carry over to the
        // next dialog.
        Destroy(this.gameObject);
    }
}
