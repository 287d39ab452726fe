/*
 * On player contact, sets the player's size to this item's configured size.
 */
using UnityEngine;

public class ItemMapChangeSize : ItemMapInterface {
	public PlayerSize mySizeType;
	public override void OnPlayerEnterEvent(GameObject player){
		base.OnPlayerEnterEvent (player);
		GamePlayManager.Instance.ChangePlayerSize(mySizeType);
	}
}
