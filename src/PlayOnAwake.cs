using UnityEngine;

public class PlayOnAwake : MonoBehaviour {
    public AudioClip audioClip;
    /// <summary>
    /// Runs on OnEnable, so the clip plays every time the object is re-enabled, not only the first
    /// time.
    /// </summary>
    void OnEnable()
    {
        MusicManager.Instance.PlayOneShot(audioClip);
    }
    // Update is called once per frame
    void Update () {
	
	}
}
