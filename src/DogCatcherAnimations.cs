/*
 * Chooses the catcher's animation each frame from DogCatcher's State and from the height change
 * since the last frame. Smacking, Angry, Drowning and LookingAround map to fixed clips. Walking
 * and the remaining chase and search states pick between flat and stair clips, the stair clips
 * playing at stairWalkSpeed while walking and stairRunSpeed otherwise.
 */
using UnityEngine;

public class DogCatcherAnimations : MonoBehaviour
{
	float lastY;
	
	public float stairWalkSpeed = 1f;
	public float stairRunSpeed = 2f;
	
	void Start()
	{
		InitializeAnimation("Walk", 1, WrapMode.Loop);
		InitializeAnimation("Run", 1, WrapMode.Loop);
		InitializeAnimation("Idle", 1, WrapMode.Loop);
		InitializeAnimation("Confused", 1, WrapMode.Loop);
		InitializeAnimation("WalkUpStairs", stairWalkSpeed, WrapMode.Loop);
		InitializeAnimation("WalkDownStairs", stairWalkSpeed, WrapMode.Loop);
		InitializeAnimation("Smack", 1f, WrapMode.Loop);
		InitializeAnimation("Angry", 0.2f, WrapMode.Loop);
		InitializeAnimation("AngryLoop", 1f, WrapMode.Loop);
		InitializeAnimation("Drown", 1f, WrapMode.Loop);
		
		lastY = transform.position.y;
	}
	
	AnimationState InitializeAnimation(string name, float speed, WrapMode mode)
	{
		AnimationState state = animation[name];
		state.wrapMode = mode;
		state.blendMode = AnimationBlendMode.Blend;
		state.enabled = true;
		state.speed = speed;
		return state;
	}
	
	void Update()
	{
		DogCatcher.DogCatcherState state = gameObject.GetComponent<DogCatcher>().State;

		if(state == DogCatcher.DogCatcherState.Smacking)
		{		
			animation.CrossFade("Smack");
		}
		else if(state == DogCatcher.DogCatcherState.Angry)
		{	
			animation.CrossFade("AngryLoop");
		}
		else if(state == DogCatcher.DogCatcherState.Drowning)
		{	
			animation.CrossFade("Drown");
		}
		else if(state == DogCatcher.DogCatcherState.Walking)
		{
			// A rise of more than 0.1 units this frame counts as climbing: lastY 10 and a new y of
			// 10.2 give -0.2.
			if(lastY - transform.position.y < -0.1f)
			{
				// Speed is set on each use because the stair clips are shared by walking and
				// running.
				animation["WalkUpStairs"].speed = stairWalkSpeed;
				animation.CrossFade("WalkUpStairs");
			}
			else if(lastY - transform.position.y > 0.1f)
			{
				animation["WalkDownStairs"].speed = stairWalkSpeed;
				animation.CrossFade("WalkDownStairs");
			}
			else 
			{
				animation.CrossFade("Walk");
			}
		}
		else if(state == DogCatcher.DogCatcherState.LookingAround)
		{
			animation.CrossFade("Confused");			
		}
		else
		{
			// two times the height meat running up = stair walking
			if(lastY - transform.position.y < -0.1f)
			{
				// Running reuses the walking stair clips, only played faster.
				animation["WalkUpStairs"].speed = stairRunSpeed;
				animation.CrossFade("WalkUpStairs");
			}
			else if(lastY - transform.position.y > 0.1f)
			{
				animation["WalkDownStairs"].speed = stairRunSpeed;
				animation.CrossFade("WalkDownStairs");
			}
			else 
			{
				// regular running
				animation.CrossFade("Run");
			}
		}
			
		// Stored for the next frame's climb test.
		lastY = transform.position.y;
	}
}
