/*
 * Base for map items. It watches trigger and collision enter and stay events, and acts only on
 * objects tagged Player. For these it swaps to the matching sprite, if one is set, and then calls
 * the virtual enter or stay hook. Subclasses override the hooks for their effect and may call
 * PlayMySound, which does nothing without a clip.
 */
using UnityEngine;

public class ItemMapInterface : MonoBehaviour {
	public AudioClip au;
	public Sprite spriteOnEnterPlayer;
	public Sprite spriteOnStayPlayer;
	/// <summary>
	/// Set in Start; a subclass that defines its own Start must set it itself.
	/// </summary>
	protected SpriteRenderer myrender;
	// Use this for initialization
	void Start () {
		myrender = GetComponent<SpriteRenderer> ();
	}
	protected void PlayMySound()
	{
		if (au != null) {
			MusicManager.Instance.PlayOneShot (au);
		}
	}
	void OnTriggerEnter2D(Collider2D coll)
	{
		// Both trigger and solid contacts reach the same enter hook, so an item works as either
		// kind of collider.
		if (coll.gameObject.tag == GameConfig.TagManager.Player) {
			if (spriteOnEnterPlayer != null) {
				myrender.sprite = spriteOnEnterPlayer;
			}
			OnPlayerEnterEvent(coll.gameObject);
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == GameConfig.TagManager.Player) {
			if (spriteOnEnterPlayer != null) {
				myrender.sprite = spriteOnEnterPlayer;
			}
			OnPlayerEnterEvent(coll.gameObject);
		}
	}
	
	void OnCollisionStay2D(Collision2D coll)
	{
		if (coll.gameObject.tag == GameConfig.TagManager.Player) {
			if (spriteOnStayPlayer != null) {
				myrender.sprite = spriteOnStayPlayer;
			}
			OnPlayerStayEvent(coll.gameObject);
		}
	}
	
	void OnTriggerStay2D(Collider2D coll)
	{
		if (coll.gameObject.tag == GameConfig.TagManager.Player) {
			if (spriteOnStayPlayer != null) {
				myrender.sprite = spriteOnStayPlayer;
			}
			OnPlayerStayEvent(coll.gameObject);
		}
	}

	public virtual void OnPlayerEnterEvent (GameObject player)
	{
	}

	public virtual void OnPlayerStayEvent (GameObject player)
	{
	}
}
