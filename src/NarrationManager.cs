/*
 * Plays registered narration events one after another in the order they were registered, starting
 * the next only after the current one's isPlaying returns false.
 */
using System.Collections;
using UnityEngine;

public class NarrationManager : SingletonMonoBehaviour<NarrationManager>
{

    void Start()
    {

    }
    NarrationEvent narration;

    Queue queue = new Queue();

    void Update()
    {
        if (queue.Count == 0)
            return;

        if (narration == null)
        {
            narration = (NarrationEvent)queue.Dequeue();
            if (narration != null)
                narration.PlayTriggerSound();
            return;
        }
        if (narration.isPlaying())
            return;

        narration = (NarrationEvent)queue.Dequeue();
        narration.PlayTriggerSound();
    }

    public void Register(NarrationEvent narrEv)
    {
        // An event already waiting is not queued twice; one that has played can be queued again,
        // and PlayTriggerSound then ignores it.
        if (queue.Contains(narrEv))
            return;
        queue.Enqueue(narrEv);
    }

}
