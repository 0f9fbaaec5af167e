/*
 * Shows one ranking row: Refresh writes a name and a win count into two labels.
 */
using UnityEngine;
using UnityEngine.UI;
using ProtoBuf;
using ixlabex;

public class RankTourItem : MonoBehaviour {
    public Text Name;
    public Text Rank;
    // Use this for initialization
    void Start () 
    {
	    
	}

    public void Refresh(string name, int winNum)
    {
        Name.text = name;
        Rank.text = winNum.ToString();
    }
}
