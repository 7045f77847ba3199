/*
 * Plays source one at musicMasterVolume; once neither source is playing, it starts two at that
 * volume, so two follows one and restarts whenever it ends.
 */
using UnityEngine;


public class ChaseMusic : MonoBehaviour
{
    private void Start()
    {
        this.one.volume = this.musicMasterVolume;
        this.one.Play();
    }

    private void Update()
    {
        if (!this.one.isPlaying && !this.two.isPlaying)
        {
            this.two.volume = this.musicMasterVolume;
            this.two.Play();
        }
    }

    public AudioSource one;

    public AudioSource two;

    public float musicMasterVolume;
}
