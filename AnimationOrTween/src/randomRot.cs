/*
 * Starts at a random roll about world z, then spins about its local z at 30 degrees per second.
 */
using UnityEngine;

public class randomRot : MonoBehaviour
{
    void Start()
    {
        transform.LookAt(transform.position + Vector3.forward, UnityEngine.Random.insideUnitCircle * 40000);
    }
    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * 30);
    }
}
