// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): a camera behaviour that follows one target in x and y.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public Transform target; // set by the host's scene builder

        void LateUpdate()
        {
            Follow();
        }

        // Puts the camera on the target at once, keeping its own z.
        public void Reset(bool centerOnTargets)
        {
            Follow();
        }

        void Follow()
        {
            if (target != null)
            {
                transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
            }
        }
    }
}
