/*
 * When a Player-tagged collider first enters this trigger, it lowers the DogCatcher's distance
 * target and then runs BumpIt. BumpIt knocks the parent rigidbody with an explosion force and a
 * random sideways push, and calls player.BumpDog with the penalty.
 */
using UnityEngine;

public class Bumpstacle : Obstacle {

	public bool beenBumped = false;
	
	void OnTriggerEnter(Collider coll ) {
		
		if(coll.transform.tag != "Player")
		{
			return;
		}
		
		// beenBumped makes the bump one-shot, and nothing in this class resets it.
		if(beenBumped == true)
		{
			return;
		}
		
		DogChaserAI dogChaser = GameObject.Find("DogCatcher").GetComponent<DogChaserAI>();
		dogChaser.ReduceDistanceHealth();
		BumpIt();


	}
	
	void BumpIt()
	{
	   	beenBumped = true;
		parentTrans = base.transform.parent;
		parentTrans.rigidbody.AddExplosionForce(50000, new Vector3(parentTrans.transform.position.x -10, parentTrans.transform.position.y -10, parentTrans.transform.position.z -10), 3);
		player.BumpDog(bumpPenaltyPercentage);
	
		// The integer overload of Random.Range excludes the maximum, so randomNum is 0 or 1 and
		// the car is pushed right or left with even odds.
		int randomNum = Random.Range(0, 2);
		
		switch(randomNum)
		{
		case(0):
			parentTrans.rigidbody.AddForce(Vector3.right * 100000);
			break;
			
		case(1):
			parentTrans.rigidbody.AddForce(Vector3.left * 100000);
			break;
		}
	}
}
