/*
 * Pigeon food whose `eatable` flag is copied into `canEat` each frame. KillCritter plays the death
 * animation and blood, and registers narration if it exists.
 */
using UnityEngine;

public class EatPigeon : Food
{
	public bool eatable;
	public GameObject spawner;
	public ParticleSystem bloodSplatter;
	
	void Update()
	{
		this.canEat = this.eatable;
		
		if(eatable == true)
		tag = "Food";
	}
	
	public override void EatMe()
	{
		// Eating clears the dog's target, removes scent targets within 500 units, and destroys the
		// pigeon and its spawner.
		if (!this.eatable)
			return;
        dog.CanEat = null;
        SingletonMonoBehaviour<ScentTrailManager>.Instance.RemoveTargetNear(transform.position, 500f);
		Destroy(gameObject);	
		Destroy(spawner);
	}
	
	public void KillCritter()
	{
      	gameObject.GetComponentInChildren<PigeonAnim>().PlayDeath();
		bloodSplatter.Play();
		
		GameObject narration;
		narration = GameObject.Find("NarrationTriggerAllFeathers");
		if (narration != null)
		{
			SingletonMonoBehaviour<NarrationManager>.Instance.Register(narration.GetComponent<NarrationEvent>());
		}
	}
}
