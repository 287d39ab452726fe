/*
 * Obstacles deactivate themselves for reuse once the character's distanceTraveled passes their x
 * plus recycleOffset. If the player touches one in giant state and it sits above local y 1, it is
 * removed with a particle and a sound through GameSceneController.
 */
using UnityEngine;

public class BaseObstacle : MonoBehaviour
{
    public float recycleOffset = 10f;
    Color color = new Color(0, 255, 255, 255);

    void Update()
    {
        // Example: at x 5 with offset 10, recycling starts once distanceTraveled exceeds 15.
        if (transform.position.x + recycleOffset < BaseCharacterController.distanceTraveled)
        {
            Pool();
        }

    }

    public virtual void Pool()
    {
        gameObject.SetActive(false);
    }
    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == GameConfig.TagManager.Player && BaseCharacterController.Instance.GiantState)
        {
            if (transform.localPosition.y > 1)
            {
                Debug.Log("+++++" + gameObject.name);
                GiantDestroy();
            }
        }

    }

    public void GiantDestroy()
    {
        Pool();
        GameSceneController.Instance.DestroyObstacleParticle(new Vector3(transform.position.x, transform.position.y + 1));
        GameSceneController.Instance.PlayDestroyBlock();
    }
}
