/*
 * Speeds up the player through GamePlayManager each time the player enters.
 */
using UnityEngine;

public class ItemMapSpeedUp : ItemMapInterface {
    public override void OnPlayerEnterEvent(GameObject player)
    {
        base.OnPlayerEnterEvent(player);
        GamePlayManager.Instance.SpeedUpPlayer();
    }
}
