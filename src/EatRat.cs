/*
 * Rat food that can be eaten only when both `boxInPlace` and `eatable` are set. The public Set
 * methods toggle these two flags. EatMe clears the dog's target, removes nearby scent targets, and
 * destroys the rat, its parent and every RatLayer-tagged object.
 */
using UnityEngine;

public class EatRat : Food
{
	public bool boxInPlace;
	public bool eatable;
    public bool eatButtonActive;
	public ParticleSystem bloodSplatter;
	
	void Update()
	{
		this.canEat = this.boxInPlace && this.eatable;
		
		if(eatable == true)
		tag = "Food";
	}
	
	public override void EatMe()
	{
        dog.CanEat = null;    
        SingletonMonoBehaviour<ScentTrailManager>.Instance.RemoveTargetNear(transform.position, 500f);
		// The RatLayer objects are gathered before any Destroy call in this method.
		GameObject[] ratArrows = GameObject.FindGameObjectsWithTag("RatLayer");
		Destroy(gameObject);
        try
        {
            // With no parent, reading `gameObject` from a null parent throws, and the empty catch
            // swallows it.
            Destroy(transform.parent.gameObject);
        }
        catch { }
        
		foreach(GameObject rArr in ratArrows)
		{
			SteerForEvasion ev = rArr.GetComponent<SteerForEvasion>();
			ev.Weight = 150f;
			ev.SafetyDistance = 5000;
			Destroy(rArr);
		}
	
	}
	
	public void KillCritter()
	{
      	// The death animation sits on the parent, not on this object.
      	transform.parent.gameObject.GetComponent<RatAnim>().PlayDeath();
		bloodSplatter.Play();
		
		GameObject narration;
		narration = GameObject.Find("NarrationTriggerNotMuch");
		if (narration != null)
		{
			SingletonMonoBehaviour<NarrationManager>.Instance.Register(narration.GetComponent<NarrationEvent>());
		}
	}
	
	public void SetEatable()
	{
		eatable = true;
	}
	
	public void SetUnEatable()
	{
		eatable = false;
	}
	
	public void SetBoxInPlace()
	{
		boxInPlace = true;
	}
	
	public void SetBoxNotInPlace()
	{
		boxInPlace = false;
	}
}
