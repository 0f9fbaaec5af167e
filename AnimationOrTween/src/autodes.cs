/*
 * Counts delay down each frame and destroys its GameObject once the value drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class autodes : MonoBehaviour
{
    public float delay;
    void Start()
    {

    }

    void Update()
    {
        delay -= Time.deltaTime;
        if (delay < 0)
        {
            Destroy(gameObject);
        }
    }

}
