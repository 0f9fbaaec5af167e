// Stand-in for the community uGUI mesh effects BetterOutline and GradientColor: plain components
// that keep their settings; nothing is drawn.
using UnityEngine;

public class BetterOutline : MonoBehaviour
{
    Color m_EffectColor = new Color(0, 0, 0, 0.5f);
    public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
}

public class GradientColor : MonoBehaviour { }
