/*
 * Rotates the object every frame about x, then y, then z, by perFrameRotation scaled by
 * Time.deltaTime, so each component acts as degrees per second. worldSpace picks the world axes
 * instead of the object's own. Because there are three separate calls, their order matters when
 * more than one component is nonzero.
 */
using UnityEngine;


public class FrameRotation : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        if (this.worldSpace)
        {
            base.transform.Rotate(Vector3.right * Time.deltaTime * this.perFrameRotation.x, Space.World);
            base.transform.Rotate(Vector3.up * Time.deltaTime * this.perFrameRotation.y, Space.World);
            base.transform.Rotate(Vector3.forward * Time.deltaTime * this.perFrameRotation.z, Space.World);
        }
        else
        {
            base.transform.Rotate(Vector3.right * Time.deltaTime * this.perFrameRotation.x);
            base.transform.Rotate(Vector3.up * Time.deltaTime * this.perFrameRotation.y);
            base.transform.Rotate(Vector3.forward * Time.deltaTime * this.perFrameRotation.z);
        }
    }

    public bool worldSpace;

    public Vector3 perFrameRotation = new Vector3(0f, 0f, 0f);
}
