using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race rank row. Refresh has no body.
/// </summary>
public class RaceRank : MonoBehaviour
{
    public Image imageProgress;

    public Image imageRace;

    public Text textRank;

    public Text textRaceName;

    public Text textRaceStar;

    // Use this for initialization
    void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void Refresh()
    {

    }
}
