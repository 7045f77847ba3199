using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MenuMusic : MonoBehaviour {
	
	public AudioSource[] musicPieces;
	public float musicMasterVolume;
	
	bool musicSwitch;
	public int grooveCount;
	int endSound;
	bool fadeTimerBool;
	
	
	// Use this for initialization
	void Start ()
	{
		
		//Set the starting music volume
		if(musicPieces.Length != 0)
		{
			foreach(AudioSource sound in musicPieces)
			{
				sound.volume = musicMasterVolume;
			}
		}else
			Debug.LogWarning("No sources attached to musicPieces");
		
		// The first piece is always played, so an empty array throws here even after the warning.
		musicPieces[0].volume = musicMasterVolume;
		musicPieces[0].Play();
		musicSwitch = true;
		
	}
	
	public void FadeMusic()
	{
		fadeTimerBool = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(fadeTimerBool)
		{
			// The master volume fades too, so a piece that starts during the fade starts faded.
			if(musicMasterVolume > 0.0f)
				musicMasterVolume -= 0.0025f;
			foreach(AudioSource source in musicPieces)
			{
				if(source.volume > 0.0f)
				{ 	
				// The fade lowers every piece by a fixed step per frame, so its length depends on
				// frame rate: from 1.0 it takes 400 frames.
				source.volume -= 0.0025f;
				}
			}
		}
		
		// Sample positions are used as loop points so pieces change on an exact sample rather than
		// at frame time.
		if(musicPieces[0].isPlaying && musicSwitch == true)
		{
			endSound = 352799;
			if(musicPieces[0].timeSamples >= endSound)
			{
				musicPieces[1].volume = musicMasterVolume;
				musicPieces[1].Play();
				// The first pass of piece 0 sets grooveCount to 1, so piece 1 plays twice and then
				// goes to piece 2.
				grooveCount = 1;
				musicPieces[0].Stop();
				musicSwitch = false;
			}
		}
		
		if(musicPieces[0].isPlaying &&  musicSwitch == false)
		{
			endSound = 352799;
			if(musicPieces[0].timeSamples >= endSound)
			{
				musicPieces[1].volume = musicMasterVolume;
				musicPieces[1].Play();
				grooveCount = 1;
				musicPieces[0].Stop();
			}
		}
		
		// Restarting piece 1 and setting grooveCount to 2 makes it play twice before piece 2 takes
		// over.
		if(grooveCount == 1 && musicPieces[1].isPlaying)
		{
			endSound = 352799;
			if(musicPieces[1].timeSamples >= endSound)
			{
				musicPieces[1].volume = musicMasterVolume;
				musicPieces[1].Play();
				grooveCount = 2;
				
			}
		}
		
		if(grooveCount == 2 && musicPieces[1].isPlaying)
		{
			endSound = 352799;
			if(musicPieces[1].timeSamples >= endSound)
			{
				musicPieces[2].volume = musicMasterVolume;
				musicPieces[2].Play();
				musicPieces[1].Stop();
				grooveCount = 0;
			}
		}
		
		// When piece 2 ends, piece 1 plays again twice, so the loop repeats without returning to
		// piece 0.
		if(musicPieces[2].isPlaying)
		{
			endSound = 1322999;
			if(musicPieces[2].timeSamples >= endSound)
			{
				musicPieces[1].volume = musicMasterVolume;
				musicPieces[1].Play();
				musicPieces[2].Stop();
				grooveCount = 1;
			}
		}
	}
} //MenuMusic
