/*
 * Adds level-specific events to the base level manager. Its Update watches for the dog falling
 * below y -100, then flies the camera up and schedules the death. Trigger callbacks start the
 * scripted sequences: a one-time dog catcher spawn with a camera reveal, a kill on the ice that
 * breaks blocks and drops the catcher, and a gate opening on waypoint 8. Each camera sequence
 * first saves the camera's target, position and rotation and disables dog control. After the
 * camera flies back, it restores the target and control.
 */
using UnityEngine;
using System.Collections;

public class Level2GameManager : LevelGameManager {
    public GameObject dogCatcher;
    public GameObject[] destinations;

    public GameObject gateGO;

    private bool spawnedDogCatcher;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        // FallDeath clears `Camera.target`, so this check succeeds only once per fall.
        if (Dog.transform.position.y < -100 && Camera.target != null)
        {
            FallDeath();
        }
    }

    void FallDeath()
    {
        // x and z are offsets from the dog, while y is an absolute height.
        Vector3 viewPoint = new Vector3(50, 800, 50);
        Camera.target = null;
        Dog.SetIsControllable(false);
        ThirdPersonCameraController cameraController = GameObject.Find("ThirdPersonCamera").GetComponent<ThirdPersonCameraController>(); // find camera.....
        Vector3 newPosition      = SingletonMonoBehaviour<LevelGameManager>.Instance.Dog.transform.position + Vector3.right * viewPoint.x + Vector3.back * viewPoint.z;
        // For example, a dog at (10, -120, 5) gives a camera position of (60, 800, -45).
        newPosition.y = viewPoint.y;
        Quaternion newRotation   = Quaternion.LookRotation( SingletonMonoBehaviour<LevelGameManager>.Instance.Dog.transform.position - newPosition );
		
        // The coroutines run on this manager, not on the camera.
        StartCoroutine( cameraController.FlyTo( newPosition, newRotation, 1f, 0.01f, Interpolate.EaseType.EaseInOutExpo ) );
        StartCoroutine(SingletonMonoBehaviour<LevelGameManager>.Instance.PlayerDieAfter(3f)); // Restart level after a leeetle while...
    }

    protected override void OnGUI()
    {
        base.OnGUI();
    }

    public void OnTriggerEnter_SpawnDogCatcher(Collider collider)
    {
        // The flag limits the spawn to the player's first entry.
        if (collider.gameObject.tag == "Player" && !this.spawnedDogCatcher)
        {
            SpawnDogCatcher(true);
            this.spawnedDogCatcher = true;
            SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelGameManager.LevelProgressionState.AT_DC_SPAWN;
        }
    }

    public void SpawnDogCatcher(bool camGlide = true)
    {
        // The catcher spawns at `destinations[0]`, so the array needs at least one element.
        GameObject dogCatcherInstance = (GameObject)Instantiate(this.dogCatcher, this.destinations[0].transform.position, this.destinations[0].transform.rotation);

        DogCatcher dcC = dogCatcherInstance.GetComponent<DogCatcher>();
        dcC.destination = this.destinations;
        if (camGlide)
        {
            // The catcher stays angry only during the reveal; RevealDogCatcher resets this flag at
            // its end.
            dcC.Angry = true;
            StartCoroutine(RevealDogCatcher(dcC));
        } 
    }

    IEnumerator RevealDogCatcher(DogCatcher dc)
    {
        GameObject oldCamTarget = this.Camera.target;
        Vector3 oldCamPos = this.Camera.transform.position;
        Quaternion oldCamRot = this.Camera.transform.rotation;

        GameObject target = GameObject.Find("DogCatcherCameraPos");

        Dog.SetIsControllable(false);

        // Yielding on StartCoroutine waits for the flight to finish before the 2-second pause.
        yield return StartCoroutine(this.Camera.FlyTo(target.transform.position, target.transform.rotation, 4.0f, 0.01f, Interpolate.EaseType.EaseInOutExpo));

        yield return new WaitForSeconds(2f);

        yield return StartCoroutine(this.Camera.FlyTo(oldCamPos, oldCamRot, 8.0f, 0.03f, Interpolate.EaseType.EaseInOutExpo));

        dc.Angry = false;
        dc.State = DogCatcher.DogCatcherState.Walking;
        // Chase and normal speeds are both set to 150, so the catcher moves at one pace after the
        // reveal.
        dc.chaseSpeed = dc.normalSpeed = 150;
        this.Camera.target = oldCamTarget;
        Dog.SetIsControllable(true);

    }

    public void OnTriggerEnter_DogCatcherKillZone(Collider collider)
    {
        // Each entry starts a new sequence, since no flag guards this trigger.
        if (collider.gameObject.tag == "DogCatcher")
        {
            //Ice block pushing the dog catcher
            StartCoroutine(KillDogCatcherOnIce(collider.gameObject.GetComponent<DogCatcher>()));
        }
    }

    IEnumerator KillDogCatcherOnIce(DogCatcher dc)
    {
        //Fly camera to correct location
        GameObject oldCamTarget = this.Camera.target;
        Vector3 oldCamPos = this.Camera.transform.position;
        Quaternion oldCamRot = this.Camera.transform.rotation;

        GameObject target = GameObject.Find("DogCatcherKillZoneCameraPos");

        // The dog's position is saved so it can be put back 20 units higher at the end.
        Vector3 dogPos = Dog.transform.position;
        Dog.SetIsControllable(false);
        Dog.SetCharState(ThirdPersonController.CharacterState.Idle);
        dc.Angry = true;

        yield return StartCoroutine(this.Camera.FlyTo(target.transform.position, target.transform.rotation, 8.0f, 0.03f, Interpolate.EaseType.EaseInOutExpo));

        //Break those blocks
        Rigidbody[] breakableBlocksRigidbodies = GameObject.Find("IceblockBreakable").GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody r in breakableBlocksRigidbodies)
        {
            // The blocks become physics-driven but float, because gravity stays off.
            r.isKinematic = false;
            r.useGravity = false;
        }

        //Throw the dog catcher off the ice floe into the ocean!
        dc.GetComponent<Rigidbody>().isKinematic = false;
        dc.GetComponent<Rigidbody>().useGravity = true;
        // Disabling the agent stops it from driving the catcher's position while it falls under
        // gravity.
        dc.GetComponent<NavMeshAgent>().enabled = false;
        dc.Angry = false;
        dc.Drown = true;


        yield return new WaitForSeconds(2f);

        //  Go back to the dog
        yield return StartCoroutine(this.Camera.FlyTo(oldCamPos, oldCamRot, 8.0f, 0.03f, Interpolate.EaseType.EaseInOutExpo));
        this.Camera.target = oldCamTarget;
        Dog.transform.position = dogPos + Vector3.up * 20;
        Dog.SetIsControllable(true);
    }

    public void OnHatMove(int wp)
    {
        // Only waypoint 8 opens the gate: the hinge motors turn on, its collider is disabled and
        // its sound plays.
        if (wp == 8)
        {
            HingeJoint[] hjs = gateGO.GetComponentsInChildren<HingeJoint>();
            foreach (HingeJoint hj in hjs)
                hj.useMotor = true;
        
		
		
            gateGO.GetComponent<Collider>().enabled = false; 
            gateGO.GetComponent<AudioSource>().Play();
        }
    }
}
