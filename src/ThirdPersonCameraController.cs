/*
 * Orbits a camera around target under mouse control, and can instead fly it to a pose in a
 * coroutine. Each LateUpdate rebuilds the camera at last frame's distance, applies the mouse yaw
 * and pitch with a pitch clamp, and picks a preferred spot at cameraDistance. It then lifts that
 * spot above the ground, pulls it in front of obstacles, eases toward it and records the new
 * distance. FlyTo and FlyToViaPath clear target, which stops LateUpdate so the coroutine alone
 * drives the transform; neither sets target again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ThirdPersonCameraController : MonoBehaviour
{
    public float SensitivityAdjustment
    {
        get
        {
            return this._sensitivityAdjustment;
        }
        set
        {
            // The value is kept within 0 to 1, and UpdateRotation uses it to scale
            // mouseSpeedMultiplierAdjustability.
            this._sensitivityAdjustment = Mathf.Clamp01(value);
        }
    }

    public bool LockY
    {
        get
        {
            return this.lockY;
        }
        set
        {
            this.lockY = value;
            // This captures the target's height at the moment of the call, so target must be set;
            // while lockY is true, LateUpdate tracks that fixed height.
            this.lockedY = this.target.transform.position.y;
        }
    }

    private void Start()
    {
        Screen.lockCursor = true;
        // The camera starts height units above and cameraDistance units behind the target, in the
        // target's own frame; target must be assigned before Start runs.
        base.transform.position = this.target.transform.TransformPoint(new Vector3(0f, this.height, -this.cameraDistance));
        base.transform.LookAt(this.target.transform);
        this.waypoints.AddRange(UnityEngine.Object.FindObjectsOfType(typeof(ScentWaypoint)) as ScentWaypoint[]);
        // There is one entry per layer: zeros keep the camera's far plane, while RatLayer objects
        // are culled beyond 1000 units.
        float[] cullDistances = new float[32];
        cullDistances[LayerMask.NameToLayer("RatLayer")] = 1000f;
        base.camera.layerCullDistances = cullDistances;
        // Seeds the distance from which the first LateUpdate rebuilds the camera.
        this.lastDistance = this.cameraDistance;
    }

    private void LateUpdate()
    {
        if (this.target == null)
        {
            return;
        }
        Vector3 targetPosition = this.target.transform.position;
        if (this.lockY)
        {
            targetPosition.y = this.lockedY;
        }
        // Starting from last frame's distance rather than cameraDistance lets the smoothing below
        // carry over between frames instead of snapping back.
        base.transform.position = targetPosition - this.lastDistance * base.transform.forward;
        base.transform.position = this.UpdateRotation(base.transform.position, targetPosition);
        Vector3 viewDirection = (targetPosition - base.transform.position).normalized;
        Vector3 preferredPosition = targetPosition - this.cameraDistance * viewDirection;
        preferredPosition = this.AvoidGround(preferredPosition, targetPosition);
        preferredPosition = this.AvoidBlocking(preferredPosition, targetPosition);
        // The camera moves deltaTime × cameraSmoothing of the way, about a third per frame at 60
        // fps with the default of 20. Lerp clamps, so at 20 fps or slower it lands on the spot at
        // once.
        base.transform.position = Vector3.Lerp(base.transform.position, preferredPosition, Time.deltaTime * this.cameraSmoothing);
        base.transform.LookAt(targetPosition);
        if (Input.GetKeyDown(KeyCode.Mouse0) && !Screen.lockCursor && !SingletonMonoBehaviour<LevelGameManager>.Instance.Paused)
        {
            Screen.lockCursor = true;
        }
        this.lastDistance = Vector3.Distance(targetPosition, base.transform.position);
    }

    private Vector3 UpdateRotation(Vector3 cameraPosition, Vector3 targetPosition)
    {
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");
        if (this.invertYaxis)
        {
            mouseY *= -1f;
        }
        this.timeDiff += Time.deltaTime;
        // This gives degrees per unit of mouse axis; with the defaults, 200 × (1.5 + 0.3 × 5) ×
        // 0.01 = 6.
        float yawAngle = mouseX * this.horizontalSensitivity * (this.mouseSpeedMultiplier + this.SensitivityAdjustment * this.mouseSpeedMultiplierAdjustability) * 0.01f;
        float pitchAngle = mouseY * this.verticalSensitivity * (this.mouseSpeedMultiplier + this.SensitivityAdjustment * this.mouseSpeedMultiplierAdjustability) * 0.01f;
        // Yaw turns about the camera's own up axis and pitch about its right axis, and both rotate
        // the camera's offset from the target.
        Quaternion yaw = Quaternion.AngleAxis(yawAngle, base.transform.TransformDirection(Vector3.up));
        Quaternion pitch = Quaternion.AngleAxis(pitchAngle, base.transform.TransformDirection(Vector3.right));
        Vector3 offset = cameraPosition - targetPosition;
        Vector3 rotatedOffset = yaw * pitch * offset;
        float pitchCorrection = this.FixTheRotation(rotatedOffset);
        if (pitchCorrection!=0f)
        {
            Quaternion correction = Quaternion.AngleAxis(pitchCorrection, base.transform.TransformDirection(Vector3.right));
            rotatedOffset = correction * rotatedOffset;
        }
        return targetPosition + rotatedOffset;
    }

    private float FixTheRotation(Vector3 rotatedDirection)
    {
        // Looking back along the offset gives the camera's view rotation, whose euler x is the
        // pitch, positive when looking down.
        Quaternion view = Quaternion.LookRotation(-rotatedDirection);
        float pitch = view.eulerAngles.x;
        float result = 0f;
        // Maps 0–360 into −180–180, so 350 becomes −10, which is inside the default range and
        // yields 0.
        if (pitch > 180f)
        {
            pitch -= 360f;
        }
        // Returns the signed overshoot back into range: a pitch of 55 against verticalMax 50 gives
        // −5.
        if (pitch > this.verticalMax)
        {
            result = this.verticalMax - pitch;
        }
        else if (pitch < this.verticalMin)
        {
            result = this.verticalMin - pitch;
        }
        return result;
    }

    private Vector3 AvoidBlocking(Vector3 preferredPosition, Vector3 targetPosition)
    {
        Vector3 offset = preferredPosition - targetPosition;
        Vector3 direction = offset.normalized;
        Vector3 origin = targetPosition;
        RaycastHit raycastHit;
        Ray ray = new Ray(origin, direction);
        // These layers are left out of the test, and the ray sees every other layer.
        int mask = 1 << LayerMask.NameToLayer("IgnoreCameraRaycast") | 1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Boxes") | 1 << LayerMask.NameToLayer("RatLayer") | 1 << LayerMask.NameToLayer("Water") | 1 << LayerMask.NameToLayer("ScentTrailBlocker");
        // Only the first hit counts, so a first hit on an object named Laika leaves the position
        // unchanged.
        if (Physics.Raycast(ray, out raycastHit, offset.magnitude, ~mask) && !(raycastHit.transform.gameObject.name == "Laika"))
        {
            // Keeps the camera 1 to 25 units in front of the hit point: a hit 80 units out gives
            // 79, clamped to 25, so the camera ends 55 units from the target.
            float distance = Vector3.Distance(origin, raycastHit.point) - 1f;
            if (distance > 25f)
            {
                distance = 25f;
            }
            else if (distance < 1f)
            {
                distance = 1f;
            }
            preferredPosition = raycastHit.point - direction * distance;
        }
        return preferredPosition;
    }

    private Vector3 AvoidGround(Vector3 preferredPosition, Vector3 targetPosition)
    {
        Vector3 origin = preferredPosition;
        // Casting down from 100 above the target's height, at the camera's x and z, finds the
        // surface under the spot.
        origin.y = targetPosition.y + 100f;
        Ray ray = new Ray(origin, Vector3.down);
        RaycastHit raycastHit;
        int mask = 1 << LayerMask.NameToLayer("IgnoreCameraRaycast") | (1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("RatLayer") | 1 << LayerMask.NameToLayer("ScentTrailBlocker"));
        if (Physics.Raycast(ray, out raycastHit, 500f, ~mask))
        {
            // origin.y minus the hit distance is the hit point's height, so the camera stays at
            // least 10 units above it; a miss leaves the spot unchanged.
            float floor = origin.y - raycastHit.distance + 10f;
            if (preferredPosition.y < floor)
            {
                preferredPosition.y = floor;
            }
        }
        return preferredPosition;
    }

    public float GetVerticalAngle()
    {
        // Returns the raw euler x in 0 to 360, not the signed form that FixTheRotation uses.
        return base.transform.rotation.eulerAngles.x;
    }

    public IEnumerator FlyTo(Vector3 targetPos, Quaternion targetRot, float speedModifier = 1f, float stepSize = 0.01f, Interpolate.EaseType easeType = Interpolate.EaseType.EaseInOutExpo)
    {
        this.target = null;
        Vector3 startPos = base.transform.position;
        Vector3 distance = targetPos - startPos;
        Quaternion startRot = base.transform.rotation;
        Interpolate.Function ease = Interpolate.Ease(easeType);
        float i = 0f;
        // i grows by stepSize after each wait of 0.03 / speedModifier seconds; the defaults give
        // about 100 steps, roughly 3 seconds.
        while (i <= 1f)
        {
            Vector3 newPos;
            // Each axis is eased separately from startPos across distance, with i as the time out
            // of a duration of 1.
            newPos.x = ease(startPos.x, distance.x, i, 1f);
            newPos.y = ease(startPos.y, distance.y, i, 1f);
            newPos.z = ease(startPos.z, distance.z, i, 1f);
            base.transform.position = newPos;
            // Rotation follows i linearly, not the ease curve.
            base.transform.rotation = Quaternion.Lerp(startRot, targetRot, i);
            yield return new WaitForSeconds(0.03f / speedModifier);
            i += stepSize;
        }
        yield break;
    }

    public IEnumerator FlyToViaPath(Vector3 targetPos, Quaternion targetRot, float totalTime = 2f)
    {
        // Temporary waypoints at the camera and at targetPos are linked into the graph within
        // maxAutoLinkDistance, so the path can start and end there.
        GameObject tpccWaypointGO = (GameObject)UnityEngine.Object.Instantiate(this.waypointGameobject, base.transform.position, base.transform.rotation);
        ScentWaypoint tpccWaypoint = (ScentWaypoint)tpccWaypointGO.GetComponent(typeof(ScentWaypoint));
        Pathfinder.AutoLinkNeighbors(tpccWaypoint, this.waypoints, this.maxAutoLinkDistance);
        GameObject goalWaypointGO = (GameObject)UnityEngine.Object.Instantiate(this.waypointGameobject, targetPos, Quaternion.LookRotation(targetPos));
        ScentWaypoint goalWaypoint = (ScentWaypoint)goalWaypointGO.GetComponent(typeof(ScentWaypoint));
        Pathfinder.AutoLinkNeighbors(goalWaypoint, this.waypoints, this.maxAutoLinkDistance);
        List<NavNode> path = Pathfinder.Pathfind(tpccWaypoint, goalWaypoint);
        // target is cleared even when no path is found, and the camera then stays where it is.
        this.target = null;
        if (path != null)
        {
            Transform[] nodes = new Transform[path.Count];
            for (int i = 0; i < path.Count; i++)
            {
                nodes[i] = path[i].transform;
            }
            Interpolate.Function ease = Interpolate.Ease(Interpolate.EaseType.EaseInOutQuad);
            // The path's node transforms become control points of a Bezier curve traversed in
            // totalTime seconds, one point per frame.
            IEnumerator<Vector3> posSeq = Interpolate.NewBezier(ease, nodes, totalTime).GetEnumerator();
            Quaternion startRot = base.transform.rotation;
            float startTime = Time.time;
            while (posSeq.MoveNext())
            {
                base.transform.position = posSeq.Current;
                // Quaternion.Lerp clamps its factor, so the rotation holds at targetRot once
                // totalTime has passed.
                base.transform.rotation = Quaternion.Lerp(startRot, targetRot, (Time.time - startTime) / totalTime);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            Debug.LogError("No path to goal node.");
        }
        // The temporary waypoints go; the pathfinder prunes the dead links to them.
        UnityEngine.Object.Destroy(tpccWaypointGO);
        UnityEngine.Object.Destroy(goalWaypointGO);
        yield break;
    }

    private List<Vector3> BuildFlightPath(List<Vector2> path2d)
    {
        List<Vector3> flightPath = new List<Vector3>();
        // Each 2D point supplies x and z of a 3D point set at the camera's current height.
        float y = base.transform.position.y;
        foreach (Vector2 point in path2d)
        {
            flightPath.Add(new Vector3(point.x, y, point.y));
        }
        return flightPath;
    }

    public GameObject target;

    public float height = 70f;

    public float cameraDistance = 200f;

    /// <summary>
    /// Distance to the target at the end of the previous LateUpdate.
    /// </summary>
    private float lastDistance;

    public float lockCameraTimeout = -1f;

    public bool invertYaxis;

    /// <summary>
    /// These are pitch limits in degrees, and a positive pitch looks down.
    /// </summary>
    public float verticalMax = 50f;

    public float verticalMin = -40f;

    public float verticalSensitivity = 200f;

    public float horizontalSensitivity = 200f;

    private float _sensitivityAdjustment = 0.3f;

    public float mouseSpeedMultiplier = 1.5f;

    public float mouseSpeedMultiplierAdjustability = 5f;

    public GameObject waypointGameobject;

    private List<NavNode> waypoints = new List<NavNode>();

    public float maxAutoLinkDistance = 1000f;

    public float cameraSmoothing = 20f;

    private bool lockY;

    private float lockedY;

    private float timeDiff;

    private float xacc;
}
