/*
 * Moves a hazard back and forth along one axis, confined to the box myRay. Start caches the
 * collider's size and pivot offset, and Ini or AutoPlay starts Move after a delay. Move sets a
 * per-frame step of one hundredth of the size along the chosen axis. Each Update steps the object,
 * then places a point 0.1 past its leading edge. If that point falls outside myRay's bounds, the
 * direction flips, so the hazard turns just before its edge leaves the box.
 */
using UnityEngine;

public class ItemMapDThorn1 : MonoBehaviour {
	public enum MoveType{
		vertical,
		horizon
	}
	public BoxCollider2D myRay;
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
		// An empty string keeps the inspector axis; "vertical" picks vertical and any other text
		// picks horizontal.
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
	Vector3 checkPoint;
	void Update()
	{
		transform.position += moveVector;
		hit = Physics2D.Raycast (transform.position - offsetPos, moveVector, mySize.y / 2 + 0.1f, ChangeDirectLayerChecker);
		if (myMoveType == MoveType.vertical) {
			// Example: height 2 moving up puts the check point 1.1 above the collider centre; Sign
			// flips it below when moving down.
			checkPoint = transform.position-offsetPos + new Vector3 (0, (mySize.y / 2 + 0.1f)*Mathf.Sign(moveVector.y), 0);
		}
		if (myMoveType == MoveType.horizon) {
			checkPoint = transform.position - offsetPos + new Vector3((mySize.x / 2 + 0.1f)*Mathf.Sign(moveVector.x), 0 , 0);
		}
			
		if (!myRay.bounds.Contains(checkPoint)) {
			moveVector*=-1;
		}
	}
}
