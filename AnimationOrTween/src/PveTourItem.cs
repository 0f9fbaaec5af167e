/*
 * Shows one level node on the tournament map. Refresh sets the icon and an optional boss card
 * sprite, then marks the node passed, locked or open from the player's cleared levels. A node that
 * was locked and becomes open is flagged for the unlock tween, which PlayUnlockEffect plays once.
 * OnClick shows the unlock condition for a locked node, ignores a passed one and otherwise opens
 * the level info.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ixlabex;

public class PveTourItem : MonoBehaviour {
    [SerializeField]
    public Image imageIcon;
    public TweenColor tcImage;

    public 活动特殊关卡 _关卡;
    public float 坐标X;
    public float 坐标Y;
    private bool isLock = false;
    public bool isPlayUnlockEffect = false; // 是否播放解锁动画

    public int 挑战需完成的关卡数 = 0;
    public Image imageFlag;
    public Image imageBoss;

    public int index;
    public bool isPass;

    void Start() {
        tcImage = GetComponent<TweenColor>();
        imageIcon = GetComponent<Image>();
    }

    void Update() {
        // The boss image copies the icon colour each frame, so the tween on the icon fades both
        // images together.
        imageBoss.color = new Color(imageIcon.color.r, imageIcon.color.g, imageIcon.color.b, imageIcon.color.a);
    }

    public void Refresh() {
        if (Player.当前战役 == null) return;
        imageIcon.sprite = CustomResources.GetSpriteByName(_关卡.图标名称);
        imageIcon.SetNativeSize();

        if (_关卡.关卡图标显示卡牌编号 > 0) {
            dCard cardMod = DBtools.GetCardMod(_关卡.关卡图标显示卡牌编号);
            if (cardMod != null) {
                imageBoss.sprite = CustomResources.GetSpriteByName(cardMod.图片精灵);
                imageBoss.SetNativeSize();
                // Converts the sprite's pixel pivot into normalized form. For example, pivot (50,
                // 100) in a 100×200 rect gives (0.5, 0.5).
                imageBoss.rectTransform.pivot = new Vector2(
                    imageBoss.sprite.pivot.x / imageBoss.sprite.rect.size.x, 
                    imageBoss.sprite.pivot.y / imageBoss.sprite.rect.size.y);
            }
        }

        // A node counts as passed if its index is in either cleared list.
        if (Player.玩家数据.远征星海已通关关卡编号.Contains(index) || PveTournament.Instance.已通关关卡编号.Contains(index)) {
            imageFlag.gameObject.SetActive(true);
            imageBoss.gameObject.SetActive(false);
            isPass = true;
        } else {
            isPass = false;
            imageIcon.sprite = CustomResources.GetSpriteByName(_关卡.图标名称);
            imageIcon.SetNativeSize();
            // The node stays locked if either list has fewer cleared levels than required. For
            // example, with 3 required and one list holding 2, it is locked.
            if (Player.玩家数据.远征星海已通关关卡编号.Count < 挑战需完成的关卡数 || PveTournament.Instance.已通关关卡编号.Count < 挑战需完成的关卡数) {
                imageIcon.color = new Color(0, 0, 0, 0.745f);
                imageFlag.gameObject.SetActive(false);
                imageBoss.gameObject.SetActive(false);
                isLock = true;
            } else {
                imageFlag.gameObject.SetActive(false);
                imageBoss.gameObject.SetActive(true);
                // isLock still holds the result of the previous Refresh. A change from locked to
                // open flags the effect and hides the boss until PlayUnlockEffect shows it again.
                if (isLock) {
                    imageBoss.gameObject.SetActive(false);
                    isPlayUnlockEffect = true;
                    if(!PveTournament.Instance.isPlayUnlockEffect) {
                        PveTournament.Instance.isPlayUnlockEffect = true;
                    }
                }
                isLock = false;
            }
        }
    }

    public void OnClick() {
        if (isLock) {
            MessageBox.ShowMessage("解锁条件", string.Format("完成<color=#00ff00>{0}</color>场远征星海", 挑战需完成的关卡数), MessageBoxButtonChoice.Ok);
            return;
        }

        if (isPass) {
            return;
        }

        PveTournament.Instance.显示关卡信息(_关卡, index);
    }

    /// <summary>
    /// The flag is cleared first, so the tween from the dark icon colour to white plays only once,
    /// over 1 second after the given delay.
    /// </summary>
    public void PlayUnlockEffect(float delay) {
        if (!isPlayUnlockEffect) {
            return;
        }

        isPlayUnlockEffect = false;
        tcImage.delay = delay;
        tcImage.duration = 1f;
        tcImage.from = imageIcon.color;
        tcImage.to = new Color(1, 1, 1, 1);
        tcImage.ResetToBeginning();
        tcImage.PlayForward();
        imageBoss.gameObject.SetActive(true);
    }
}
