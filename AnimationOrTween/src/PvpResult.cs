/*
 * Animates the rank score bar after a PvP match. PlayEffect sets a target score, a bar maximum and
 * a per-second speed, and Update moves the shown score toward that target each frame and resizes
 * the bar. When the rank changes, the bar first fills to the old maximum. Then the rank text and
 * both scale tweens update, and the score restarts at zero and climbs to the new score over the
 * new maximum.
 */
using UnityEngine;
using UnityEngine.UI;



public class PvpResult : MonoBehaviour
{

    public Text textPlayerName;

    public Text textPlayerRank;
    public TweenScale tsPlayerRank1;

    public Text textPlayerRank2;
    public TweenScale tsPlayerRank2;

    public Text textWin;

    public Text textMaxRank;

    public Text textRankScore;

    public Image imageRankScoreProgress;

    public float oldRank;
    public float oldScore;
    public float oldMaxScore;

    public float newRank;
    public float newScore;
    public float newMaxScore;

    /// <summary>
    /// Signed rate in points per second, always set to the full distance still to go, so each
    /// animation leg takes about one second.
    /// </summary>
    float score_speed;
    public float end_score;
    public float max_score;
    

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        if(oldScore > end_score)
        {
            // Going down, score_speed is negative, and the value is clamped so it does not pass
            // end_score. For example, from 40 to 100 it moves at 60 per second and stops at 100.
            oldScore += Time.deltaTime * score_speed;
            if(oldScore < end_score)
            {
                oldScore = end_score;
            }
        }
        if(oldScore < end_score)
        {
            oldScore += Time.deltaTime * score_speed;
            if (oldScore > end_score)
            {
                oldScore = end_score;
            }
        }

        textRankScore.text = ((int)oldScore).ToString() + "/" + ((int)max_score).ToString();

        // The width runs from 18 at zero to 360 at max_score. For example, 50 of 100 gives
        // 50*342/100+18 = 189.
        imageRankScoreProgress.rectTransform.sizeDelta = new Vector2(oldScore * (360-18) / max_score + 18, imageRankScoreProgress.rectTransform.sizeDelta.y);

        // Runs once per rank change, because oldRank is set to newRank inside, and it waits until
        // the fill to the old maximum has reached its end.
        if ((int)oldScore == (int)end_score && (int)newRank != (int)oldRank)
        {
            oldRank = newRank;
            textPlayerRank.text = textPlayerRank2.text = ((int)newRank).ToString();
            tsPlayerRank1.ResetToBeginning();
            tsPlayerRank1.PlayForward();
            tsPlayerRank2.ResetToBeginning();
            tsPlayerRank2.PlayForward();
            oldScore = 0;

            end_score = newScore;
            max_score = newMaxScore;
            score_speed = end_score - oldScore;
        }
    }

    public void PlayEffect(int _newRank,int _newScore,int _newMaxScroe)
    {
        newRank = _newRank;
        newScore = _newScore;
        newMaxScore = _newMaxScroe;
        if (newRank == oldRank)
        {
            end_score = newScore;
            max_score = newMaxScore;
        }
        else
        {
            UcSystem.SubmitData();
            // On a rank change, the first leg fills the bar to the old maximum. Update then takes
            // over with the new values.
            end_score = oldMaxScore;
            max_score = oldMaxScore;
        }
        score_speed = end_score - oldScore;
    }
}
