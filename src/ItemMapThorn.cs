/*
 * Plays the item's sound, then kills the player through GamePlayManager on entry.
 */
using UnityEngine;

public class ItemMapThorn : ItemMapInterface {
    public override void OnPlayerEnterEvent(GameObject player)
    {
        base.OnPlayerEnterEvent(player);

        PlayMySound();
        GamePlayManager.Instance.KillPlayer();
    }
}
