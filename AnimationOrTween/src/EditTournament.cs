/*
 * Shows the name of the assigned 赛事 in a Text when Refresh is called.
 */
using ixlabex;
using UnityEngine;
using UnityEngine.UI;

public class EditTournament : MonoBehaviour {
    public Text 赛事名称;

    public 赛事 当前赛事;

    void Start() {

    }

    void Update() {

    }

    public void Refresh() {
        // With no 赛事 assigned, the label keeps its current text.
        if (当前赛事 == null) return;
        赛事名称.text = 当前赛事.名称;
    }
}
