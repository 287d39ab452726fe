/*
 * Plays a configured clip through MusicManager whenever the Button on the same GameObject is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaySoundOnClick : MonoBehaviour
{
	[SerializeField]
	private AudioClip sound;

	private Button _button;

	public Button button
	{
		get {  if(_button == null)
			{
				_button = GetComponent<Button>();
			}
			return _button;}
		
	}

	// Use this for initialization
	void Awake () 
	{
		// Objects without a Button get no listener.
		if (button != null) 
		{
			button.onClick.AddListener( ()=>
			{
				MusicManager.Instance.PlayOneShot(sound);
			}
			);
		}
	}
}
