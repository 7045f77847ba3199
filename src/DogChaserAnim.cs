using System;
using UnityEngine;

/// <summary>
/// Drives the catcher's clips by weight, not CrossFade, from the state DogChaserAI reports each
/// frame. Every state branch sets all six target weights, so only one clip aims at full weight at a
/// time.
/// </summary>
public class DogChaserAnim : MonoBehaviour {

	//Container Object
	public GameObject dogChaser;

	//Script on Container
	private DogChaserAI dogChaserAI;

	private AnimationState sprintRun;
	private AnimationState sprintSmack;
	private AnimationState sprintRaiseArm;
	private AnimationState sprintRaiseLoop;
	private AnimationState jump;
	private AnimationState crash;

	//Weights
	public float sprintRunBlend = 4f;
	public float sprintSmackBlend = 4f;
	public float sprintRaiseArmBlend = 4f;
	public float sprintRaiseLoopBlend = 4f;
	public float jumpBlend = 4f;
	public float crashBlend = 4f;

	//Target Weights
	float targetWeightSprintRun;
	float targetWeightSprintSmack;
	float targetWeightSprintRaiseArm;
	float targetWeightSprintLoop;
	float targetWeightJump;
	float targetWeightCrash;

	//Conditional logic bools
	bool playedRaiseArm;
	bool crashPlayed;
	bool jumpPlayed;
	bool resetBool;

	void Start () {
		//Find the AI Script
		dogChaserAI = dogChaser.GetComponent<DogChaserAI>();
		
		//Set up animation states
		sprintRun = animation[ "SprintRun" ];
		sprintRun.wrapMode = WrapMode.Loop;
		sprintRun.blendMode = AnimationBlendMode.Blend;
		sprintRun.enabled = true;
		sprintRun.weight = targetWeightSprintRun;
		// No CrossFade being Used

		sprintSmack = animation[ "SprintSmack" ];
		// ClampForever with normalizedTime 1 parks a one-shot clip on its last frame at zero
		// weight. Time keeps running past 1, and the checks for "normalizedTime > 1" below rely on
		// that.
		sprintSmack.wrapMode = WrapMode.ClampForever;
		sprintSmack.blendMode = AnimationBlendMode.Blend;
		sprintSmack.enabled = true;
		sprintSmack.normalizedTime = 1f;
		sprintSmack.weight = targetWeightSprintSmack;

		sprintRaiseArm = animation [ "SprintRaiseArm" ];
		sprintRaiseArm.wrapMode = WrapMode.ClampForever;
		sprintRaiseArm.blendMode = AnimationBlendMode.Blend;
		sprintRaiseArm.enabled = true;
		sprintRaiseArm.normalizedTime = 1f;
		sprintRaiseArm.weight = targetWeightSprintRaiseArm;

		sprintRaiseLoop = animation [ "SprintRaiseArmLOOP" ];
		sprintRaiseLoop.wrapMode = WrapMode.Loop;
		sprintRaiseLoop.blendMode = AnimationBlendMode.Blend;
		sprintRaiseLoop.enabled = true;
		sprintRaiseLoop.weight = targetWeightSprintLoop;

		jump = animation [ "Jump" ];
		jump.wrapMode = WrapMode.ClampForever;
		jump.blendMode = AnimationBlendMode.Blend;
		jump.enabled = true;
		jump.weight = targetWeightJump;
		jump.normalizedTime = 1f;
		// Plays the jump 1.8 times faster than its authored length.
		jump.normalizedSpeed = 1.8f;

		crash = animation [ "Crash" ];
		crash.wrapMode = WrapMode.ClampForever;
		crash.blendMode = AnimationBlendMode.Blend;
		crash.enabled = true;
		crash.weight = targetWeightJump;
		crash.normalizedTime = 1f;
	}


	/// <summary>
	/// Each weight moves a fraction of its remaining gap per frame; with blend 4 at 60 fps that is
	/// about 6.7%. A frame with deltaTime above 0.25 pushes the factor over 1 and overshoots the
	/// target.
	/// </summary>
	void Update () {

		//Recognize when you hit player.
		if(sprintSmack.normalizedTime >= .5f && sprintSmack.normalizedTime < .55f && dogChaserAI.GetCharacterState() == DogChaserAI.CharacterState.SprintingSmacking ) {
			// The hit window is only 50% to 55% through the smack clip, so inSmack is true for a
			// few frames per swing and false in every other state.
			dogChaserAI.inSmack = true;
		} else {
			dogChaserAI.inSmack = false;
		}
		
		//sprint running weight calculations with lerp
		sprintRun.weight += (targetWeightSprintRun - sprintRun.weight) * Time.deltaTime * sprintRunBlend;
		
		//sprint smacking weight lerp
		sprintSmack.weight += (targetWeightSprintSmack - sprintSmack.weight) * Time.deltaTime * sprintSmackBlend;
		
		//sprint raise arm weight lerp
		sprintRaiseArm.weight += (targetWeightSprintRaiseArm - sprintRaiseArm.weight) * Time.deltaTime * sprintRaiseArmBlend;
		
		//sprint loop weight lerp
		sprintRaiseLoop.weight += (targetWeightSprintLoop - sprintRaiseLoop.weight) * Time.deltaTime * sprintRaiseLoopBlend;
		
		//jump weight lerp
		jump.weight += (targetWeightJump - jump.weight) * Time.deltaTime * jumpBlend;
		
		//crash weight lerp
		crash.weight += (targetWeightCrash - crash.weight) * Time.deltaTime * crashBlend;
	
		
		// States - - - - - //
		if(dogChaserAI.GetCharacterState() == DogChaserAI.CharacterState.Sprinting && jump.normalizedTime > 1f) {
			/*If at any point the state becomes default (which only when not hitting player)
			and the jump animation is over, we want to reset everything. */
			targetWeightSprintRun = 1f;
			targetWeightSprintSmack = 0f;
			targetWeightSprintRaiseArm = 0f;
			targetWeightSprintLoop = 0f;
			targetWeightJump = 0f;
			targetWeightCrash = 0f;
			playedRaiseArm = false;
			jumpPlayed = false;
			resetBool = false;
		}
		
		// smacking state is called *sprintingsmack*, so this reflects that
		if(dogChaserAI.GetCharacterState() == DogChaserAI.CharacterState.SprintingSmacking ) {
			// A target below 1 marks a fresh entry. The smack restarts from 0 only after another
			// state has lowered this target.
			if(targetWeightSprintSmack < 1f) {
				// We just triggered this, and want to play it, so reset stuffs.
				targetWeightSprintRun = 0f;
				targetWeightSprintSmack = 1f;
				targetWeightSprintRaiseArm = 0f;
				targetWeightSprintLoop = 0f;
				sprintSmack.normalizedTime = 0f;
				targetWeightCrash = 0f;
				targetWeightJump = 0f;
				playedRaiseArm = false;
			}
		}
		
		//Sprinting animation when Dog Chaser gets closers to player spawned here and now.
		if(dogChaserAI.GetCharacterState() == DogChaserAI.CharacterState.SprintingCloser && jump.normalizedTime > 1f) {
			// Closer running waits for jump time past 1, as normal running does, so a jump in
			// progress is not cut off. playedRaiseArm is cleared only by the normal and smack
			// branches, so the raise plays once per approach.
			if(!playedRaiseArm) {
				// only once.
				targetWeightSprintRun = 0f;
				targetWeightSprintSmack = 0f;
				targetWeightSprintRaiseArm = 1f;
				targetWeightSprintLoop = 0f;
				sprintRaiseArm.normalizedTime = 0f;
				targetWeightJump = 0f;
				targetWeightCrash = 0f;
				playedRaiseArm = true;
			}
			
			if (playedRaiseArm && sprintRaiseArm.normalizedTime > 1f) {
				// From here the weights are set directly every frame, overriding the lerp above,
				// which still aims at the raise-arm pose.
				targetWeightSprintRun = 0f;
				targetWeightSprintSmack = 0f;
				targetWeightJump = 0f;
				targetWeightCrash = 0f;
				
				// now runs infinitely
				sprintRaiseArm.weight = 0f;
				sprintRaiseLoop.weight = 1f;
				// resetBool restarts the loop clip only on the first frame after the raise
				// finishes.
				if(!resetBool) {
					resetBool = true;
					sprintRaiseLoop.normalizedTime = 0f;
				}
			}
		}
		
		
		//Sprinting animation While Jumping
		if(dogChaserAI.GetCharacterState() == DogChaserAI.CharacterState.SprintingJumping && jumpPlayed == false) {
			// jumpPlayed is cleared only by the normal-running reset, so there is one jump per
			// return to normal running.
			jumpPlayed = true;
			targetWeightSprintRun = 0f;
			targetWeightSprintSmack = 0f;
			targetWeightSprintRaiseArm = 0f;
			targetWeightSprintLoop = 0f;
			targetWeightJump = 1f;
			targetWeightCrash = 0f;
			jump.normalizedTime = 0f;
		}
		
		//Animation so that when DogChaser hits the trash, LEAVES, OR JUST CRASHED.
		if(dogChaserAI.GetCharacterState() == DogChaserAI.CharacterState.Crashed && crashPlayed == false) {
			// crashPlayed is never cleared, so the crash plays once for this component's life.
			base.animation.CrossFade("Crash");
			crash.normalizedTime = 0f;
			targetWeightCrash = 1f;
			targetWeightSprintRun = 0f;
			targetWeightSprintSmack = 0f;
			targetWeightSprintRaiseArm = 0f;
			targetWeightSprintLoop = 0f;
			targetWeightJump = 0f;
			crashPlayed = true;
		}
	}
}
