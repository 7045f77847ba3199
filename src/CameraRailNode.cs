/*
 * Draws editor gizmos for one camera rail point: an icon at the node, a 100-unit ray along its
 * forward axis, and a line to the next node when one is set.
 */
using UnityEngine;


public class CameraRailNode : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(base.transform.position, "Camera.png", false);
        Gizmos.DrawRay(base.transform.position, base.transform.TransformDirection(Vector3.forward) * 100f);
        if (this.next != null)
        {
            Gizmos.DrawLine(base.transform.position, this.next.transform.position);
        }
    }

    /// <summary>
    /// isLast is not read anywhere in this class.
    /// </summary>
    public bool isLast;

    public CameraRailNode next;
}
