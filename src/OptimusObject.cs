/*
 * Disables the object's 2D collider when its renderer is seen by no camera and re-enables it when
 * it becomes visible again.
 */
using UnityEngine;

public class OptimusObject : MonoBehaviour
{
    SpriteRenderer sr;
    Collider2D col;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        col = GetComponent<Collider2D>();
    }

    void Update()
    {

    }

    void OnBecameInvisible()
    {
        if (col != null)
        {
            col.enabled = false;
        }
    }

    void OnBecameVisible()
    {
        Debug.Log(name + " vision");
        if (col != null)
        {
            col.enabled = true;
        }
    }
}
