/*
 * Spins the object about its local y axis by rotationSpeed degrees every frame, with no frame-time
 * scaling.
 */
using UnityEngine;


public class CameraRotate360 : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        base.transform.Rotate(new Vector3(0f, this.rotationSpeed, 0f));
    }

    public float rotationSpeed = 1f;
}
