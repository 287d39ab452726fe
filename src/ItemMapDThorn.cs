/*
 * Moves a hazard back and forth along one axis. Start caches the collider's size and the offset
 * from the pivot to the collider centre. Ini, called directly or through AutoPlay, may set the
 * axis, then starts Move after a delay. Each frame Update steps the object and casts a ray from
 * the collider centre along the motion. Any hit on ChangeDirectLayerChecker reverses the
 * direction.
 */
using UnityEngine;

public class ItemMapDThorn : MonoBehaviour {
	public enum MoveType{
		vertical,
		horizon
	}
	public LayerMask ChangeDirectLayerChecker;
	private Vector3 mySize;
	private Bounds myBound;
	private Vector3 moveVector=Vector3.zero;
	public MoveType myMoveType;
	public float delay;

	private Vector3 offsetPos;

	public bool AutoPlay;
	
	void Start(){
		myBound = GetComponent<Collider2D> ().bounds;
		mySize = myBound.size;
		offsetPos = transform.position - myBound.center;
		if (AutoPlay) {
			Ini (string.Empty, delay);
		}
	}
	public void Ini(string moveType, float delay)
	{
		Debug.Log ("DThorn with " + moveType);
		// An empty string keeps the axis set in the inspector; "vertical" picks vertical and any
		// other text picks horizontal.
		if (moveType != string.Empty) {
			if (moveType == "vertical") {
				myMoveType = MoveType.vertical;
			} else {
				myMoveType = MoveType.horizon;
			}
		}
		Invoke ("Move", delay);
	}
	public void Move()
	{
		switch (myMoveType) {
		case MoveType.vertical:
			// The step is one hundredth of the collider's size per frame. Example: a height of 2
			// moves 0.02 per frame. Until Move runs the step is zero.
			moveVector = new Vector3 (0, 1, 0) * mySize.y / 100f;
			break;
		case MoveType.horizon:
			moveVector = new Vector3 (1, 0, 0) * mySize.x / 100f;
			break;
		default:
			break;
		}
	}

	RaycastHit2D hit;
	void Update()
	{
		transform.position += moveVector;
		// The ray reaches 0.1 past the collider's edge on the axis it moves along.
		hit = Physics2D.Raycast (transform.position - offsetPos, moveVector, (myMoveType == MoveType.vertical ? mySize.y : mySize.x) / 2 + 0.1f, ChangeDirectLayerChecker);
		if (hit.collider != null) {
			moveVector*=-1;
		}
	}
}
