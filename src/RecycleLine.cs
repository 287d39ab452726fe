/*
 * A trigger line that returns any BaseObstacle it touches to its pool; other colliders are
 * ignored.
 */
using UnityEngine;

public class RecycleLine : MonoBehaviour
{
    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        BaseObstacle item = collider.gameObject.GetComponent<BaseObstacle>();

        if (item != null)
        {
            item.Pool();
        }
    }
}
