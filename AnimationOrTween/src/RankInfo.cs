/*
 * Fills one leaderboard row from a rank entry. Places 1 to 3 show a medal object in place of the
 * number. The entry's score becomes a tier, a tier frame icon and the points shown inside that
 * tier.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankInfo:MonoBehaviour {
    public Text RankIdText;
    public Text NameText;
    private Text RankInfoText;
    public Text 段位;
    public Text 段位分;
    public Image Icon;
    public GameObject 第1名;
    public GameObject 第2名;
    public GameObject 第3名;

    void Awake () {
	}

	// Use this for initialization
	void Start () {
	    
	}

    public void Refresh(ixlabex.排行榜 tempRank,int rank) {
        if (rank == 1)
        {
            第1名.SetActive(true);
            RankIdText.enabled = false;
        }
        else if (rank == 2)
        {
            第2名.SetActive(true);
            RankIdText.enabled = false;
        }
        else if (rank == 3)
        {
            第3名.SetActive(true);
            RankIdText.enabled = false;
        }
        else
        {
            RankIdText.text = rank.ToString();
        }
        NameText.text = tempRank.姓名;
        // The tier, its bounds and its icon come from the entry's score (its 段位 field).
        var dw = Player.获取玩家段位(tempRank.段位);
        var dw_score_max = Player.获取段位分数上限(dw);
        var dw_score_min = Player.获取段位分数上限(dw - 1);
        段位.text = dw + "";
        // A score at or above the tier's upper bound shows the excess over that bound. Otherwise
        // it shows the points above the previous tier's upper bound; for example, 1250 over a
        // bound of 1000 shows 250.
        段位分.text = (tempRank.段位 >= dw_score_max ? tempRank.段位 - dw_score_max : tempRank.段位 - dw_score_min) + "";
        Icon.sprite = UITool.获取段位框(dw);
    }
}
