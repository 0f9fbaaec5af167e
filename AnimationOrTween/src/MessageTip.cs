/*
 * One floating tip. Awake finds the tween pair and the text under the "Tween" child. Each OnEnable
 * restarts the alpha and position tweens from the beginning at full scale, so reactivating a
 * pooled tip replays its animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageTip : MonoBehaviour
{
    public TweenPosition messageTweenPos;
    public TweenAlpha messageTweenAlpha;
    public Text tipText;

    void Awake ()
    {        
        messageTweenPos = this.transform.FindChild("Tween").GetComponent<TweenPosition>();
        messageTweenAlpha = this.transform.FindChild("Tween").GetComponent<TweenAlpha>();
        tipText = this.transform.FindChild("Tween/Text").GetComponent<Text>();

        // HideMessageTip is registered as the callback for when the alpha tween finishes.
        messageTweenAlpha.SetOnFinished(HideMessageTip);
    }

    void OnEnable()
    {
        messageTweenAlpha.ResetToBeginning();
        messageTweenPos.ResetToBeginning();
        messageTweenAlpha.PlayForward();
        messageTweenPos.PlayForward();
        this.transform.localScale = Vector3.one;
    }

    // Use this for initialization
    void Start ()
    {
		
	}

    public void HideMessageTip()
    {
    }
}
