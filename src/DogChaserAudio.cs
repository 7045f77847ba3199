using UnityEngine;

/// <summary>
/// dcSounds needs at least 19 clips, because Smack and Hit use indices 17 and 18 directly.
/// </summary>
public class DogChaserAudio : MonoBehaviour {

	public AudioClip[] dcSounds;
	public AudioSource dcSound;
	private int ranSound;
	public float dcMasterVolume;


	//Play the sound for Dog Chaser when he gets closer
	public void GoingCloser(){
		//Plays a certain different sound every time, if he is not already making one.
		ranSound = Random.Range(9,16);
		// The int Range above excludes its upper bound, giving 9 to 15. A call made while another
		// line plays is dropped, not queued.
		if(!dcSound.isPlaying){
			dcSound.clip = dcSounds[ranSound];
			dcSound.volume = dcMasterVolume;
			dcSound.pitch = Random.Range(.92f,1.02f);
			dcSound.Play();
		}
	}

	public void GoingAway(){
		//Nothing Yet
	}

	public void Smack(){
		//Only if he is not already saying something from before.
		if(!dcSound.isPlaying){
			dcSound.clip = dcSounds[17];
			dcSound.volume = dcMasterVolume;
			dcSound.pitch = Random.Range(.92f,1.02f);
			dcSound.Play();
		}
	}

    //Play the sound when he jumps
    public void Jump(){
		//Pick from one of two sounds
		ranSound = Random.Range(6,8);
		// Index 6 or 7.
		if(!dcSound.isPlaying){
			dcSound.clip = dcSounds[ranSound];
			dcSound.volume = dcMasterVolume;
			dcSound.pitch = Random.Range(.92f,1.02f);
			dcSound.Play();
		}
	}
	

	//Play one of 3 different angry insults
	public void AngrySlur(){
		// Index 0, 1 or 2.
		ranSound = Random.Range(0,3);
		if(!dcSound.isPlaying){
			dcSound.clip = dcSounds[ranSound];
			dcSound.volume = dcMasterVolume;
			dcSound.pitch = Random.Range(.92f,1.02f);
			dcSound.Play();
		}
	}
	
	//Play the sound if dog chaser gets defeated
	public void Crashed(){
		//Plays a random sound, and stops the last sound. Incase he is already saying something.
		ranSound = Random.Range(4,6);
		
		//Sets the sound to the determined value
		dcSound.clip = dcSounds[ranSound];
		// There is no isPlaying check, so a crash line cuts off whatever he was saying.
		dcSound.volume = dcMasterVolume;
		dcSound.pitch = Random.Range(.92f,1.02f);
		dcSound.Play();
	}

	//Play the sound if Dog Chaser gets hit by your grabs
	public void Hit(){
		// Also unguarded, so a hit always interrupts.
		dcSound.clip = dcSounds[18];
		// Plays 0.15 quieter than the master volume.
		dcSound.volume = dcMasterVolume - 0.15f;
		dcSound.pitch = Random.Range(.92f,1.02f);
		dcSound.Play();
	}


}
