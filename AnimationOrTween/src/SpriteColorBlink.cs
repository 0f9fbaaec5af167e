/*
 * Ping-pongs the colour of a UI Graphic, or of a SpriteRenderer when there is no Graphic, between
 * stColor and edColor, taking delay seconds each way while On is true. 渐变 restarts from stColor
 * with new colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteColorBlink : MonoBehaviour
{
    private Graphic SP;
    private SpriteRenderer SR;
    public Color stColor;
    public Color edColor;
    public float delay;
    bool on;
    float d = 0;
    bool isadd = true;

    void Start()
    {
        SP = GetComponent<Graphic>();
        if (SP == null)
        {
            SR = GetComponent<SpriteRenderer>();
        }
    }

    void Update()
    {
        if (!On)
        {
            return;
        }
        d += isadd ? Time.deltaTime : -Time.deltaTime;
        // On overshoot the direction flips and d is clamped, so with delay 1 a value of 1.02
        // becomes 1 and starts falling.
        if (d < 0 || d > delay)
        {
            isadd = !isadd;
            d = Mathf.Clamp(d, 0, delay);
        }
        if (SP != null)
        {
            SP.color = Color.Lerp(stColor, edColor, d / delay);
        }
        else
        {
            SR.color = Color.Lerp(stColor, edColor, d / delay);
        }

    }

    internal void 渐变(Color color1, Color color2, float dee = -1)
    {
        // A non-positive dee, including the default -1, keeps the current delay.
        if (dee > 0)
        {
            delay = dee;
        }
        enabled = true;
        isadd = true;
        d = 0;
        On = true;
        stColor = color1;
        edColor = color2;
    }

    public bool On
    {
        get => on;
        set
        {
            if (on == value)
            {
                return;
            }
            // Turning off makes a Graphic fully transparent; a SpriteRenderer keeps its last
            // colour.
            if (SP && !value)
            {
                SP.color = Color.clear;
            }

            on = value;
        }
    }
}
