/*
 * Any trigger contact counts as collection: it plays the pickup sound, adds a coin through
 * GameController and deactivates the coin.
 */
using UnityEngine;

public class Coin : BaseObstacle
{
    public void Eat()
    {
        GameSceneController.Instance.PlayCoinPickup();
        GameController.Instance.PlusCoin(new Vector3(transform.position.x, transform.position.y + 1));
        gameObject.SetActive(false);
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        Eat();
    }
}
