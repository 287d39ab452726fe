/*
 * A transformer pickup that deactivates itself on any trigger contact.
 */
using UnityEngine;

public class GiantTransform : BaseObstacle
{
    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        gameObject.SetActive(false);
    }
}
