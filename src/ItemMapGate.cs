/*
 * A gate that blocks the player until every ring is passed. On the all-rings event it shrinks its
 * sprite step by step through SpriteFiller. It then turns its collider into a narrower trigger.
 * Entering it as a trigger plays the sound once and calls WinGame.
 */
using UnityEngine;
using System.Collections;

public class ItemMapGate : ItemMapInterface {
	public SpriteRenderer gateRender;
	private Texture2D gateTexture;
	public float OpenGateStepTime = 0.1f;
	private BoxCollider2D myColl;

	private float gatePercent= 1;

	private bool isSoundPlayed;
	// Use this for initialization
	void Start () {
		// This Start replaces the base Start, so it must set myrender itself.
		myrender = GetComponent<SpriteRenderer> ();
		gateTexture = gateRender.sprite.texture;
		myColl = GetComponent<BoxCollider2D> ();
		// The collider starts solid, so the player cannot pass until the gate opens.
		myColl.isTrigger = false;
		GameUtils.AddHandler<GameEvent.OnPlayerPassAllRingEvent> (OpenGate);
	}
	void OnDestroy(){
		GameUtils.RemoveHandler<GameEvent.OnPlayerPassAllRingEvent> (OpenGate);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OpenGate(GameEvent.OnPlayerPassAllRingEvent mess)
	{
		StartCoroutine (DoOpenGate ());
	}
	
	IEnumerator DoOpenGate()
	{
		// Takes 0.01 off per step, so about 100 steps; with 0.1 s steps the gate opens in about 10
		// s.
		while (gatePercent > 0) {
			yield return Yielders.Get(OpenGateStepTime);
			gatePercent-=0.01f;
			gateRender.sprite = SpriteFiller.GetSprite (gateTexture,gatePercent);
		}
		myColl.isTrigger = true;
		// Once open, the trigger keeps its height but is half as wide.
		myColl.size = new Vector2 (myColl.size.x/2,myColl.size.y);
	}

	public override void OnPlayerEnterEvent(GameObject player){
		base.OnPlayerEnterEvent (player);
		if (myColl.isTrigger) {
			if (!isSoundPlayed) {
				PlayMySound ();
				isSoundPlayed = true;
			}
			GamePlayManager.Instance.WinGame ();
		}
	}
	public override void OnPlayerStayEvent(UnityEngine.GameObject player){
		base.OnPlayerStayEvent (player);
	}
}
