/*
 * A checkpoint: each entry saves this position and the player's current size for respawning, and
 * adds 500 score through a status event. The sound plays only on the first entry.
 */
using UnityEngine;

public class ItemMapCheckPoint : ItemMapInterface {
	private bool isSoundPlayed;
	public override void OnPlayerEnterEvent(GameObject player){
		base.OnPlayerEnterEvent (player);
		GamePlayManager.Instance.currentCheckPoint = transform.position;
		GamePlayManager.Instance.curentCheckPointSize = GamePlayManager.Instance.mainChar.playerSize;
		GameEvent.OnPlayerStatusChange.Instance.LifeAdd = 0;
		GameEvent.OnPlayerStatusChange.Instance.ScoreAdd = 500;
		GameUtils.RaiseMessage (GameEvent.OnPlayerStatusChange.Instance);
		if (!isSoundPlayed) {
			PlayMySound ();
			isSoundPlayed = true;
		}
	}
	public override void OnPlayerStayEvent(UnityEngine.GameObject player){
		base.OnPlayerStayEvent (player);
	}
}
