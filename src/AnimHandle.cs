/*
 * Blends three looping clips on this object's Animation component from trigger flags read each
 * frame. The player inside the outer zone but not the inner one cross-fades to the approach clip,
 * a pending fly flag cross-fades to flyaway, and with neither flag set it cross-fades back to
 * idle.
 */
using UnityEngine;

public class AnimHandle : MonoBehaviour {
	
	public GameObject innerTrigger;
	public GameObject outerTrigger;
	AnimationState idle;
	AnimationState approuch;
	AnimationState fly;
	// Use this for initialization
	void Start () {
		// Only idle starts with full weight; the other two clips are enabled at weight zero until
		// a cross-fade raises them.
		idle = animation["idle"];
		idle.blendMode = AnimationBlendMode.Blend;
		idle.wrapMode = WrapMode.Loop;
		idle.enabled = true;
		idle.normalizedSpeed = 0.6f;
		idle.weight = 1f;

		approuch = animation["approuch"];
		approuch.blendMode = AnimationBlendMode.Blend;
		approuch.wrapMode = WrapMode.Loop;
		approuch.enabled = true;
		approuch.normalizedSpeed = 0.5f;
		approuch.weight = 0f;
		
		fly = animation["flyaway"];
		fly.blendMode = AnimationBlendMode.Blend;
		fly.wrapMode = WrapMode.Loop;
		fly.enabled = true;
		fly.normalizedSpeed = 0.3f;
		fly.weight = 0f;
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(outerTrigger.GetComponent<OuterTrigger>().outerTrigger && !innerTrigger.GetComponent<InnerTrigger>().innerTrigger){
			animation.CrossFade("approuch", 0.4f);
		}
		
		// Tested after the approach check, so when both hold in one frame the flyaway cross-fade
		// is issued after it.
		if(innerTrigger.GetComponent<InnerTrigger>().playFlyAnim){	
			animation.CrossFade("flyaway",0.4f);
		}
		
		
		if(!innerTrigger.GetComponent<InnerTrigger>().playFlyAnim && !outerTrigger.GetComponent<OuterTrigger>().outerTrigger){
			animation.CrossFade("idle", 0.4f);
		}
		
	}
}
