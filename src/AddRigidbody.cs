using UnityEngine;

public class AddRigidbody : MonoBehaviour
{
	public AddRigidbody(){
		
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("MoveableObject"))
		{
			//Very importabnt to allow player to drop the box
			other.gameObject.tag = "Untagged";
			
			GameObject.FindGameObjectWithTag("Player").GetComponent<AlignToBox>().SetMoveInitiationStatus(false);
			
			//Allowing user input after dropping the box
			GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonController>().SetIsControllable(true);
			
			Rigidbody neededRigid = other.gameObject.GetComponent<Rigidbody>();
			neededRigid.isKinematic = false;
			
			// The bin needs a child named TrashBinA_Lid with a Rigidbody. Unparenting the lid lets
			// it fall apart from the bin.
			other.transform.Find("TrashBinA_Lid").GetComponent<Rigidbody>().isKinematic = false;
			other.transform.Find("TrashBinA_Lid").parent = null;
			// A fixed impulse along world -z knocks the bin over, which depends on how the trigger
			// is placed.
			other.transform.rigidbody.AddForce(new Vector3(0,0,-150), ForceMode.Impulse);
		}
	}
}
