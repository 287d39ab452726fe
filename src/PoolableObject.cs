using UnityEngine;

/// <summary>
/// Poolable object, when object's position smaller than distancetravelled, just deactive it
/// </summary>
public class PoolableObject : MonoBehaviour
{
    //distance of block rellative with camera
    public float recycleOffset = 10f;
    void Start()
    {

    }

    void Update()
    {
        // With offset 10, an object at x 3 is deactivated once the travelled distance passes 13.
        if (transform.position.x + recycleOffset < BaseCharacterController.distanceTraveled)
        {
            Destroy();
        }

    }

    /// <summary>
    /// This only deactivates the object, which leaves it in the scene for reuse.
    /// </summary>
    public virtual void Destroy()
    {
        gameObject.SetActive(false);
    }
}
