using UnityEngine;

/// <summary>
/// Moving Object, this object changing its position depend BaseCharacterController's distanceTraveled
/// </summary>
public class MovingObject : MonoBehaviour {
    /// <summary>
    /// Tracks the character's travelled distance on x and keeps its own y. Building a Vector3 from
    /// two values sets z to 0.
    /// </summary>
    void Update()
    {
        transform.position = new Vector3(BaseCharacterController.distanceTraveled, transform.position.y);
    }
}
