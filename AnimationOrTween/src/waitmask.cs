/*
 * Each time it is enabled it plays the waitmask animation and hides its GameObject again after 5
 * seconds.
 */
using UnityEngine;

public class waitmask : MonoBehaviour
{
    public Animator anim;
    float dt;
    void Update()
    {
        dt -= Time.deltaTime;
        if (dt < 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        dt = 5;
        anim.Play("waitmask");
    }
}
