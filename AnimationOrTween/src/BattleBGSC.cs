/*
 * Scales the background at start so it fills screens whose aspect ratio differs from 16:9.
 */
using UnityEngine;

public class BattleBGSC : MonoBehaviour {
    readonly float sc = 16f / 9f;
	// Use this for initialization
	void Start () {
        float scr = (float)Screen.currentResolution.width / Screen.currentResolution.height;
        // A wider screen widens x; a narrower one stretches y instead, e.g. 4:3 gives y = 190 ×
        // 1.33.
        if (scr > sc) {
            transform.localScale = 190f * new Vector3(scr / sc, 1, 1);
        } else {
            transform.localScale = 190f * new Vector3(1, sc / scr, 1);
        }
	}
}
