/*
 * Shows or hides one card-ability row: Show activates it and sets its icon, text and background
 * together, while hide only deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCardInfoAbi : MonoBehaviour {
    public Image icon, bg;
    public Sprite 先攻精灵, 践踏精灵, 护甲精灵, 辟邪精灵, 回命精灵, 沉默精灵, 连击精灵, 协战精灵,
        守军精灵, 传承精灵;
    public Text info;

    internal void hide() {
        gameObject.SetActive(false);
    }

    internal void Show(Sprite 精灵, string v, Sprite bgs) {
        gameObject.SetActive(true);
        icon.sprite = 精灵;
        info.text = v;
        bg.sprite = bgs;
    }
}
