using UnityEngine;

/// <summary>
/// Forces a 16:9 aspect on the main camera at start.
/// </summary>
public class CameraScale : MonoBehaviour {
	public float aspect = 1.7777778f;
	// Use this for initialization
	void Start () {
		Camera.main.aspect = aspect;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
