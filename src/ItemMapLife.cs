/*
 * A pickup that adds one life and 1000 score, plays its sound, then destroys itself so it is
 * collected once.
 */
using UnityEngine;

public class ItemMapLife : ItemMapInterface {
	public override void OnPlayerEnterEvent(GameObject player){
		base.OnPlayerEnterEvent (player);
		GameEvent.OnPlayerStatusChange.Instance.LifeAdd = 1;
		GameEvent.OnPlayerStatusChange.Instance.ScoreAdd = 1000;
		GameUtils.RaiseMessage (GameEvent.OnPlayerStatusChange.Instance);
		PlayMySound ();
		Destroy (this.gameObject);
	}
}
