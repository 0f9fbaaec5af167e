/*
 * Flips the sprite vertically every frame, so it alternates between the two orientations.
 */
using UnityEngine;

public class loopFlip : MonoBehaviour
{
    public SpriteRenderer sp;

    void Update()
    {
        sp.flipY = !sp.flipY;
    }
}
