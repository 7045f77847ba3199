/*
 * Glides this object toward desiredPoint's position and rotation each frame after SetCamera names
 * a new point.
 */
using UnityEngine;


public class moveCamera : MonoBehaviour
{
    private void Start()
    {
        // This is the object's own transform, so each frame interpolates from the current pose.
        // Each step covers elapsed × changeSpeed of the remaining gap, and the point is reached
        // when that fraction hits 1, after 10 seconds at 0.1.
        this.changeInitiationTransform = base.transform;
        this.desiredPoint = base.transform;
        this.changeInitiationTime = 0f;
    }

    private void Update()
    {
        if (base.transform.position != this.desiredPoint.transform.position || base.transform.rotation != this.desiredPoint.transform.rotation)
        {
            base.transform.position = Vector3.Slerp(this.changeInitiationTransform.position, this.desiredPoint.position, (Time.time - this.changeInitiationTime) * this.changeSpeed);
            base.transform.rotation = Quaternion.Slerp(this.changeInitiationTransform.rotation, this.desiredPoint.transform.rotation, (Time.time - this.changeInitiationTime) * this.changeSpeed);
        }
    }

    public void SetCamera(Transform newPoint)
    {
        this.desiredPoint = newPoint.transform;
        this.changeInitiationTime = Time.time;
        // A point named moscow slows moves to 0.01, which takes 100 seconds, and that speed stays
        // in place for every later call.
        if (newPoint.name == "moscow")
        {
            this.changeSpeed = 0.01f;
        }
    }

    public Transform desiredPoint;

    private float changeInitiationTime;

    private Transform changeInitiationTransform;

    public float changeSpeed = 0.1f;
}
