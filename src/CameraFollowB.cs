/*
 * Keeps the camera following a target inside a rectangle, easing toward a clamped goal each
 * physics step. Ini must run first: it pulls the given world bounds inward by the camera's
 * half-size on each side, so the view edge stops at the world edge. It can also drop markers at
 * the raw and inset corners. NewMove clamps the target's x and its y plus 0.5 to that range, fixes
 * z at -10, and SmoothDamps there. The velocity in v carries over between steps so the easing
 * stays continuous.
 */
using UnityEngine;

public class CameraFollowB : MonoBehaviour {
	public float minY;
	public float maxY;
	public float minX;
	public float maxX;
	
	public GameObject debugPrefab;
	public Transform target;
	public float moveSpeed = 0.2f;
	private Vector3 targetPos;
	private float y;
	
	/// <summary>
	/// SmoothDamp's running velocity; it must persist across calls, so it is a field and not a
	/// local.
	/// </summary>
	private Vector3 v = Vector3.zero;

	public bool debugPoints = true;

	void Awake() {
		
	}

	// Use this for initialization
	void Start () {

	}

	public void Ini(float minX, float minY, float maxX, float maxY,Vector2 myCamSize){
		Debug.Log ("INI with camsize = " + myCamSize);
		// Example: world x from 0 to 100 with myCamSize.x 8.9 gives a camera range of 8.9 to 91.1.
		this.minX = minX + myCamSize.x;
		this.minY = minY + myCamSize.y;
		this.maxX = maxX - myCamSize.x;
		this.maxY = maxY - myCamSize.y;
		
		if (debugPoints) {
			// These four markers use the raw parameters, which the locals shadow; the next four
			// use the inset fields.
			Instantiate (debugPrefab, new Vector3 (minX, minY, 0), Quaternion.identity);
			Instantiate (debugPrefab, new Vector3 (minX, maxY, 0), Quaternion.identity);
			Instantiate (debugPrefab, new Vector3 (maxX, minY, 0), Quaternion.identity);
			Instantiate (debugPrefab, new Vector3 (maxX, maxY, 0), Quaternion.identity);

			Instantiate (debugPrefab, new Vector3 (this.minX, this.minY, 0), Quaternion.identity);
			Instantiate (debugPrefab, new Vector3 (this.minX, this.maxY, 0), Quaternion.identity);
			Instantiate (debugPrefab, new Vector3 (this.maxX, this.minY, 0), Quaternion.identity);
			Instantiate (debugPrefab, new Vector3 (this.maxX, this.maxY, 0), Quaternion.identity);
		}
	}

	void FixedUpdate () {
		NewMove ();
	}

	void OldMove(){
		targetPos = new Vector3(target.position.x, minY, -10);
		
		if (transform.position != targetPos) {
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref v, moveSpeed);
		}
	}

	void NewMove(){
		// targetPos is fully rewritten on each call, so its starting zero value never reaches the
		// camera.
		targetPos.x = target.position.x;
		
		if (targetPos.x < minX) {
			targetPos.x = minX;
		}
		// If the level is narrower than the camera, minX ends up above maxX; this check runs
		// second, so the camera settles on maxX.
		if (targetPos.x  > maxX) {
			targetPos.x = maxX;;
		}
		
		// The 0.5 lift frames the view slightly above the target before clamping.
		targetPos.y = target.position.y+0.5f;
		
		if (targetPos.y < minY) {
			targetPos.y = minY;
		}
		if (targetPos.y > maxY) {
			targetPos.y = maxY;
		}
		targetPos.z = -10;
		if (transform.position != targetPos) {
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref v, moveSpeed);
		}
	}
}
