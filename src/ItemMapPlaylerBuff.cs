/*
 * A pickup that passes its buff type, duration and bar colour to BuffPlayer, which replaces any
 * running buff.
 */
using UnityEngine;

public class ItemMapPlaylerBuff : ItemMapInterface {
	public enum BuffType
	{
		SpeedUp,
		JumpPower,
		GravityPower
	}
	public BuffType myBuffType;
	public float timeEffect;
	public Color BarColor;

	public override void OnPlayerEnterEvent(GameObject player){
		base.OnPlayerEnterEvent (player);
		GamePlayManager.Instance.BuffPlayer (myBuffType, timeEffect,BarColor);
	}
}
