/*
 * Plays a voice line from a trigger: its AudioSource clip plays once, together with a subtitle
 * passage. When the Player enters, the event is queued in NarrationManager, which calls
 * PlayTriggerSound in turn and polls isPlaying to know when the next line may start. On entry it
 * can also switch off the triggers of other objects with the same name, so the line is queued from
 * only one of them.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class NarrationEvent : MonoBehaviour
{

    public string subtitleXPath;

    private bool isDelayState;
    public float delayTime;

    public bool playOnEnter = true;
    public bool disableHomonymsOnEnter = true;

    void Start()
    {
        // Without a path set, the clip's name is used, e.g. a clip named Intro gives
        // Dialogue/Intro.
        if (subtitleXPath == string.Empty && audio.clip != null)
        {
            subtitleXPath = "Dialogue/" + audio.clip.name;
        }
    }
    private bool hasPlayed;
    public void PlayTriggerSound()
    {
        // One-shot: later calls, including repeats from the manager, do nothing.
        if(!hasPlayed)
        {
            hasPlayed = true;
            if (delayTime == 0)
            {
                audio.Play();
                SingletonMonoBehaviour<SubtitleManager>.Instance.PlayPassage(subtitleXPath);
            }
            else
            {
                StartCoroutine(PlayTriggerSoundDelayed());
            }
        }
    }

    private IEnumerator PlayTriggerSoundDelayed()
    {
        isDelayState = true;
        yield return new WaitForSeconds(delayTime);
        audio.Play();
        SingletonMonoBehaviour<SubtitleManager>.Instance.PlayPassage(subtitleXPath);
        
        // isDelayState covers the wait, so isPlaying reports true and the manager holds the queue
        // during the delay.
        isDelayState = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Player")
            return;

        if (playOnEnter)
            SingletonMonoBehaviour<NarrationManager>.Instance.Register(this);
        if (disableHomonymsOnEnter)
            DisableHomonyms();
    }

    private void DisableHomonyms()
    {
        NarrationEvent[] events = (NarrationEvent[])FindObjectsOfType(typeof(NarrationEvent));

        foreach(NarrationEvent narrationEvent in events)
        {
            if (narrationEvent.gameObject.name == this.gameObject.name && !narrationEvent.gameObject.Equals(this.gameObject))
            {
                narrationEvent.collider.enabled = false;
            }
        }
    }

    public bool isPlaying()
    {
        return audio.isPlaying || isDelayState;
    }

}
