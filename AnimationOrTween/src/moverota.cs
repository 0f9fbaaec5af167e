/*
 * Points the object's up axis along its movement since the last frame, with forward on world z,
 * and skips frames with no movement or a last position at the origin.
 */
using UnityEngine;

public class moverota : MonoBehaviour
{
    Vector3 lastpos;
    void Update()
    {
        look();
        lastpos = transform.position;
    }
    private void look()
    {
        if (lastpos == Vector3.zero || lastpos == transform.position)
        {
            return;
        }
        transform.LookAt(Vector3.forward * 9999 + transform.position, transform.position - lastpos);
        lastpos = transform.position;
    }
}
