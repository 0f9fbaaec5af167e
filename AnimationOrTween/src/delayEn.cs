/*
 * After dt seconds it activates co and removes only this component, leaving its GameObject in
 * place.
 */
using UnityEngine;
using UnityEngine.UI;

public class delayEn : MonoBehaviour
{
    public float dt;
    public GameObject co;

    void Update()
    {
        dt -= Time.deltaTime;
        if (dt < 0)
        {
            co.SetActive(true);
            Destroy(this);
        }
    }
}
