/*
 * Turns this object's particle system on or off by distance to a target. Leaving Y out measures
 * only the horizontal distance.
 */
using UnityEngine;

public class EnableParticleSystemByTargetDistance : MonoBehaviour {
    public GameObject target;
    public float enableDistance;
    public float disableDistance;
    public bool startDisabled = true;
    public bool ignoreYDifference = true;
    ParticleSystem particleSystem;

    void Start() {
        particleSystem = GetComponent<ParticleSystem>();
        if (startDisabled) {
            particleSystem.Stop();
            particleSystem.Clear();
        }
    }

    void Update() {
        Vector3 targetVector = target.transform.position;
        if (ignoreYDifference) {
            targetVector.y = transform.position.y;
        }
        float distance = Vector3.Distance(targetVector, transform.position);

        // Using two thresholds gives hysteresis. For example, with enable 50 and disable 80, a
        // distance of 60 keeps the current state.
        if (particleSystem.isPlaying && distance > disableDistance) {
            particleSystem.Stop();
        }

        if (!particleSystem.isPlaying && distance < enableDistance) {
            particleSystem.Play();
        }
    }
}
