/*
 * Menu entry that grows by 10% while hovered and sends its object name to MainMenuManager on
 * click, which picks the action by that name.
 */
using UnityEngine;

public class MainMenuItem : MonoBehaviour
{

	private Vector3 origScale, hoverScale;
	public AudioClip[] mouseSounds;
	public AudioSource mouseSound;
	public float mouseMasterVolume;



	// Use this for initialization
	void Start ()
	{
		origScale = transform.localScale;
		hoverScale = transform.localScale * 1.1f;
	
	}

	void OnMouseEnter ()
	{
		transform.localScale = hoverScale;
		// A hover sound plays 0.5 quieter than the click sound, and neither starts while the
		// source is already playing.
		if (mouseSounds.Length > 0 && !mouseSound.isPlaying) {
			mouseSound.clip = mouseSounds[0];
			mouseSound.volume = mouseMasterVolume - 0.5f;
			mouseSound.Play ();

		}

	}

	void OnMouseExit ()
	{
		transform.localScale = origScale;
	}

	void OnMouseDown ()
	{

		if (mouseSounds.Length > 1 && !mouseSound.isPlaying) {
			mouseSound.clip = mouseSounds[1];
			mouseSound.volume = mouseMasterVolume;
			mouseSound.Play ();
		}
		SingletonMonoBehaviour<MainMenuManager>.Instance.OnMenuItem (gameObject.name);
	}
}
