/*
 * After STtime seconds, fades Graphic from its starting colour to edcolor over dtime seconds, then
 * removes this component. With justAlpha, the end colour takes the start RGB so only alpha
 * changes.
 */
using UnityEngine;

public class ColorAnim : MonoBehaviour
{

    public UnityEngine.UI.Graphic Graphic;

    public Color edcolor;

    public float STtime;

    public float dtime;

    public bool justAlpha;


    Color stcolor;

    float t = 0;

    float dt = 0;

    void Start()
    {
        stcolor = Graphic.color;
        if (justAlpha)
        {
            edcolor.r = stcolor.r;
            edcolor.g = stcolor.g;
            edcolor.b = stcolor.b;
        }
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t > STtime)
        {
            dt += Time.deltaTime;
            // dt / dtime can exceed 1 on the last frame; Color.Lerp clamps it to the end colour.
            Graphic.color = Color.Lerp(stcolor, edcolor, dt / dtime);
            if (dt > dtime)
            {
                Destroy(this);
            }
        }
    }
}
