/*
 * A stick the player can carry and set alight. Trigger callbacks keep `inRangeOfPlayer` up to
 * date. Touching the object named OilBarrelBurning clones the flame prefab onto the stick at a
 * fixed local pose and marks it burning. The pick-up method attaches the stick to a bone found by
 * name in Start. It places the stick there with a set rotation, moves it to layer 9 and plays its
 * audio, and it works once only.
 */
using UnityEngine;

public class StickLighter : MonoBehaviour {
    public bool isBurning;
    public bool pickedUp;
    public bool canBePickedUp;
    public bool inRangeOfPlayer;

    public AudioSource audio;

    public GameObject flameParticles;

    private Transform newParent;

	// Use this for initialization
	void Start () {
        this.pickedUp = false;
        this.canBePickedUp = true;
        // The bone is looked up once by its exact name; pick-up depends on that name existing.
        newParent = GameObject.Find("Laika_Rig_WIPTestRig:Tounge5").transform;
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            this.inRangeOfPlayer = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            this.inRangeOfPlayer = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            this.inRangeOfPlayer = true;
        }

        if (other.name == "OilBarrelBurning")
        {
            if(this.flameParticles != null && !this.isBurning)
            {
                // The field is replaced by the clone, and `isBurning` stops a second clone.
                this.flameParticles = (GameObject)GameObject.Instantiate(this.flameParticles);
                this.flameParticles.transform.parent = this.transform;
                this.flameParticles.transform.localPosition = new Vector3(133.9175f, 9.988015f, -96.52896f);
                    Quaternion newRot = this.flameParticles.transform.localRotation;
                newRot.eulerAngles = new Vector3(354.9784f, 215.6269f, 102.9479f);
                this.flameParticles.transform.localRotation = newRot;
            }
            // The stick counts as burning even when no flame prefab is assigned.
            isBurning = true;
        }
    }

    public void PickUpTheFuckingStick()
    {
        // Pick-up needs the player in range and no earlier pick-up.
        if (!this.inRangeOfPlayer || !this.canBePickedUp)
        {
            return;
        }

        this.transform.parent = newParent;
        // The stick moves to the bone's world position before its local rotation is set.
        this.transform.position = this.newParent.position;
        Quaternion newRot = this.transform.localRotation;
        newRot.eulerAngles = new Vector3(0f, 260f, 100f);
        this.transform.localRotation = newRot;
        this.gameObject.layer = 9;
        this.pickedUp = true;
        this.canBePickedUp = false;

        this.audio.Play();
    }
}
