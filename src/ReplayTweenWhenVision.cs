using UnityEngine;
using DG.Tweening;

/// <summary>
/// Restarts the DOTween animation each time the object comes into view; removes itself if there is
/// none.
/// </summary>
public class ReplayTweenWhenVision : MonoBehaviour 
{
    DOTweenAnimation ani;
	// Use this for initialization
	void Start () 
    {
        ani = GetComponent<DOTweenAnimation>();
        if (ani==null)
        {
            Destroy(this);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    void OnBecameVisible()
    {
        ani.DOPause();
        ani.DORestart(false);
    }
}
