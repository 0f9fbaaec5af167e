/*
 * Loops a typing effect: st followed by a growing prefix of ed, one character longer every
 * delaytime seconds, and back to st alone after ed is complete. With an ed of three characters,
 * the prefix length cycles through 1, 2, 3 and 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAni : MonoBehaviour
{

    public string st;
    public string ed;

    public float delaytime;

    Text uiText;

    int maxnum;
    int num;
    // Use this for initialization
    void Start()
    {
        uiText = GetComponent<Text>();
        maxnum = ed.Length;
        uiText.text = st;
    }
    float d;



    // Update is called once per frame
    void Update()
    {
        d += Time.deltaTime;
        if (d < delaytime)
        {
            return;
        }
        // Subtracting keeps any leftover time, so the steps stay even across frames.
        d -= delaytime;
        num++;
        if (num > maxnum)
        {

            num = 0;
        }
        uiText.text = string.Format("{0}{1}", st, ed.Substring(0, num));
    }
}
