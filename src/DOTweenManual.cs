using UnityEngine;
using DG.Tweening;

/// <summary>
/// Holds no behaviour of its own; both Unity callbacks are empty.
/// </summary>
public class DOTweenManual : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
