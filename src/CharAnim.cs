/*
 * Drives the blend weights of a legacy Animation component from the character state that
 * ThirdPersonController reports each frame. Start copies the per-clip blend rates into a table
 * keyed by clip name, gives every clip on the component a target weight of 0 (IdleIdle gets 1),
 * and sets each clip's wrap mode, starting time and speed. Update reads the state and picks the
 * clip, or clip plus additive bark, whose target becomes 1 through ResetAllWeights; it then eases
 * every clip's actual weight toward its target. One-shot clips are restarted by setting
 * normalizedTime to 0, and the code treats normalizedTime above 1 as finished. ChooseIdle
 * sequences sniffing, sitting, barking and rolling from timers and a sit counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharAnim : MonoBehaviour {
	
	/// <summary>
	/// Each state field holds what InitializeAnimation returned; its paired multiplier is only read
	/// once, when Start copies it into blendMultipliers, so changing it later has no effect.
	/// </summary>
	private AnimationState idle;
	public float idleBlendMultiplier = 4f;
	
	private AnimationState idleSit;
	public float idleSitBlendMultiplier = 4f;
	
	private AnimationState idleBark;
	public float idleBarkBlendMultiplier = 4f;
	
	
	private AnimationState walk;
	public float walkBlendMultiplier = 4f;
	
	
	private AnimationState trot;
	public float trotBlendMultiplier = 4f;
	
	
	private AnimationState runAnticipation;
	public float runAnticipationBlendMultiplier = 4f;
	
	private AnimationState run;
	public float runBlendMultiplier = 4f;
	
	private AnimationState anticipation;
	public float anticipationBlendMultiplier = 4f;
	
	private AnimationState jump;
	public float jumpBlendMultiplier = 4f;
	
	private AnimationState land;
	public float landBlendMultiplier = 4f;
	
	private AnimationState jumpRun;
	public float jumpRunBlendMultiplier = 4f;
	
	
	private AnimationState pull;
	public float pullBlendMultiplier = 4f;
	
	private AnimationState push;
	public float pushBlendMultiplier = 4f;
	
	private AnimationState dig;
	public float digBlendMultiplier = 4f;
	
	private AnimationState eat;
	public float eatBlendMultiplier = 4f;
	
	private AnimationState sniffIdle;
	public float sniffIdleBlendMultiplier = 4f;
	
	private AnimationState sniffFromIdle;
	public float sniffFromIdleBlendMultiplier = 4f;
	
	private AnimationState sniffWalk;
	public float sniffWalkBlendMultiplier = 4f;
	
	private AnimationState sniffTrot;
	public float sniffTrotBlendMultiplier = 4f;
	
	private AnimationState boxInteraction;
	public float boxInteractionBlendMultiplier = 4f;
	
	private AnimationState roll;
	public float rollBlendMultiplier = 4f;
	
	private AnimationState idleWind;
	public float idleWindBlendMultiplier = 4f;

	private AnimationState walkWind;
	public float walkWindBlendMultiplier = 4f;

	private AnimationState uselessJump;
	public float uselessJumpBlendMultiplier = 4f;
	
	private AnimationState additiveBark;
	public float additiveBarkBlendMultiplier = 4f;
	
	private AnimationState smack;
	public float smackBlendMultiplier = 4f;

	private AnimationState walkInWindLeft;
	public float walkInWindLeftBlend = 4f;

	private AnimationState walkInWindBehind;
	public float walkInWindBehindBlend = 4f;

	private AnimationState tumble;
	public float tumbleBlend = 4f;

	public Transform laikaNeck;
	
	/// <summary>
	/// Clip name to blend rate; a clip missing from this table never has its weight changed by
	/// Update.
	/// </summary>
	private Dictionary<string, float> blendMultipliers = new Dictionary<string, float>();
	
	/// <summary>
	/// Makes SniffFromIdle restart only once per sniff window in ChooseIdle.
	/// </summary>
	private bool playedSniffIdle;
	
	public float sniffForSeconds = 2f;
	
	/// <summary>
	/// Public bark requests, consumed in Update (trot and run, which clear all three) or ChooseIdle
	/// (which clears only the idle one).
	/// </summary>
	public bool playedBarkIdle;
	public bool playedBarkTrot;
	public bool playedBarkRun;	

	//For spurts of idle activity
	private float idleTimer;
	/// <summary>
	/// Seconds since the last sniff trigger; sniffing lasts while it stays below sniffForSeconds.
	/// </summary>
	private float sniffTimer;
	
	/// <summary>
	/// Incremented at each sit; its parity picks a bark (even) or a roll (odd) after the sit.
	/// </summary>
	private int sitCounter;
	
	/// <summary>
	/// Limits the post-sit bark and roll to once each per sit; both are cleared when a new sit
	/// starts.
	/// </summary>
	private bool hasBarked;	
	/// <summary>
	/// Cleared in Idle, Walking, Trotting and Running so RunningJump restarts only once per entry
	/// into JumpRun.
	/// </summary>
	private bool playedJumpRun;
	private bool playedRunAnticipation;

	private bool hasRolled;
	
	private ThirdPersonController.CharacterState charState;
	
	/// <summary>
	/// Weight each clip is eased toward; ResetAllWeights rewrites all entries.
	/// </summary>
	private Dictionary<string, float> weightTargets = new Dictionary<string, float>();
	
	void Start() {		
		//Don't start bursting with joy
		sniffTimer = sniffForSeconds;
		
		//This allows blending to be timeframe independent
		blendMultipliers.Add("IdleIdle", idleBlendMultiplier);
		blendMultipliers.Add("IdleSit", idleSitBlendMultiplier);
		blendMultipliers.Add("BarkIdle", idleBarkBlendMultiplier);
		blendMultipliers.Add("Walk", walkBlendMultiplier);
		blendMultipliers.Add("Trot", trotBlendMultiplier);
		blendMultipliers.Add("Jerk", runAnticipationBlendMultiplier);
		blendMultipliers.Add("Run", runBlendMultiplier);
		blendMultipliers.Add("JumpAnticipation", anticipationBlendMultiplier);
		blendMultipliers.Add("JumpAir", jumpBlendMultiplier);
		blendMultipliers.Add("JumpLand", landBlendMultiplier);
		blendMultipliers.Add("RunningJump", jumpRunBlendMultiplier);
		blendMultipliers.Add("Push", pushBlendMultiplier);
		blendMultipliers.Add("Pull", pullBlendMultiplier);
		blendMultipliers.Add("Dig", digBlendMultiplier);
		blendMultipliers.Add("Eat", eatBlendMultiplier);
		blendMultipliers.Add("SniffIdle", sniffIdleBlendMultiplier);
		blendMultipliers.Add("SniffFromIdle", sniffFromIdleBlendMultiplier);
		blendMultipliers.Add("SniffWalk", sniffWalkBlendMultiplier);		
		blendMultipliers.Add("SniffTrot", sniffTrotBlendMultiplier);
		blendMultipliers.Add("BoxInteraction", boxInteractionBlendMultiplier);
		blendMultipliers.Add("Roll", rollBlendMultiplier);
		blendMultipliers.Add("IdleInWind", idleWindBlendMultiplier);
		blendMultipliers.Add("WalkInWind", walkWindBlendMultiplier);
		blendMultipliers.Add("UselessJump", uselessJumpBlendMultiplier);
		blendMultipliers.Add("BarkAdditional", additiveBarkBlendMultiplier);
		blendMultipliers.Add("Smack", smackBlendMultiplier);
		blendMultipliers.Add("WalkInWindLeft", walkInWindLeftBlend);
		blendMultipliers.Add("WalkInWindBehind", walkInWindBehindBlend);
		blendMultipliers.Add("Tumble", tumbleBlend);
		
		//Create a target weight for every animation, so we can blend smoothly
		foreach(AnimationState a in animation) {
			// Covers every state on the component, so every name passed to InitializeAnimation
			// below must exist here or that lookup fails.
			weightTargets.Add(a.name, 0);
		}
		
		//Let Laika Idle initially
		weightTargets["IdleIdle"] = 1f;
		
		idle = InitializeAnimation("IdleIdle", WrapMode.Loop);
		// Set directly so the character starts fully idle instead of blending in.
		idle.weight = 1f;
		
		idleSit = InitializeAnimation("IdleSit", WrapMode.ClampForever);
		// Starting a one-shot at normalizedTime 1 lets the code's finished checks pass without
		// playing it once at startup.
		idleSit.normalizedTime = 1f;
		
		idleBark = InitializeAnimation("BarkIdle", WrapMode.ClampForever);
		idleBark.normalizedTime = 1f;
		idleBark.normalizedSpeed = 1.5f;
		
		walk = InitializeAnimation("Walk", WrapMode.Loop);
		walk.normalizedSpeed = 2f;
		
		trot = InitializeAnimation("Trot", WrapMode.Loop);
		
		runAnticipation = InitializeAnimation("Jerk", WrapMode.ClampForever);
		runAnticipation.normalizedTime = 1f;
		// Jerk is a short start-up clip played ten times faster than normal before Run takes over.
		runAnticipation.normalizedSpeed = 10f;
		
		run = InitializeAnimation("Run", WrapMode.Loop);
		
		anticipation = InitializeAnimation("JumpAnticipation", WrapMode.ClampForever);
		anticipation.normalizedTime = 1f;
		
		jump = InitializeAnimation("JumpAir", WrapMode.ClampForever);
		jump.normalizedTime = 1f;
		
		land = InitializeAnimation("JumpLand", WrapMode.ClampForever);
		land.normalizedTime = 1f;
		
		jumpRun = InitializeAnimation("RunningJump", WrapMode.ClampForever);
		jumpRun.normalizedTime = 1f;
		jumpRun.normalizedSpeed = 2.2f;

		push = InitializeAnimation("Push", WrapMode.Loop);
		pull = InitializeAnimation("Pull", WrapMode.Loop);
		
		dig = InitializeAnimation("Dig", WrapMode.Loop);
		// A clip of length L at speed L/2 takes two seconds per loop; e.g. length 3 gives speed
		// 1.5 and 3/1.5 = 2 seconds.
		dig.speed = dig.length / 2f;
		
		eat = InitializeAnimation("Eat", WrapMode.ClampForever);
		eat.normalizedTime = 1f;
		// Same two-second rule as Dig, applied to a one-shot.
		eat.speed = eat.length / 2f;
		
		sniffIdle = InitializeAnimation("SniffIdle", WrapMode.Loop);
		sniffFromIdle = InitializeAnimation("SniffFromIdle", WrapMode.Loop);
		// Starts at 1 so ChooseIdle's finished check for it is already met.
		sniffFromIdle.normalizedTime = 1f;
		
		sniffTrot = InitializeAnimation("SniffTrot", WrapMode.Loop);
		sniffWalk = InitializeAnimation("SniffWalk", WrapMode.Loop);
				
		boxInteraction = InitializeAnimation("BoxInteraction", WrapMode.Loop);
		
		roll = InitializeAnimation("Roll", WrapMode.ClampForever);
		roll.normalizedTime = 1f;

		idleWind = InitializeAnimation("IdleInWind", WrapMode.Loop);
		walkWind = InitializeAnimation("WalkInWind", WrapMode.Loop);

		walkInWindLeft = InitializeAnimation("WalkInWindLeft", WrapMode.Loop);
		walkInWindBehind = InitializeAnimation("WalkInWindBehind", WrapMode.Loop);

		walkWind.normalizedSpeed = 1.1f;
		walkInWindLeft.normalizedSpeed = 1.1f;
		walkInWindBehind.normalizedSpeed = 1.3f;
		
		uselessJump = InitializeAnimation("UselessJump", WrapMode.ClampForever);
		uselessJump.normalizedTime = 1f;
		// Absolute speed, not normalized, so it does not scale with the clip's length.
		uselessJump.speed = .8f;
		
		additiveBark = InitializeAnimation("BarkAdditional", WrapMode.ClampForever);
		additiveBark.normalizedTime = 1f;
		additiveBark.normalizedSpeed = 1.1f;
		
		smack = InitializeAnimation("Smack", WrapMode.ClampForever);
		
		tumble = InitializeAnimation("Tumble", WrapMode.ClampForever);
		tumble.normalizedTime = 1f;

	}
	
	/// <summary>
	/// Looks up a state by clip name, makes it loop or clamp as asked, blending rather than
	/// additive, and enabled so its time runs regardless of weight; a missing name yields null and
	/// throws on the first assignment.
	/// </summary>
	private AnimationState InitializeAnimation(string name, WrapMode wrapMode) {
		AnimationState state = animation[name];
		state.wrapMode = wrapMode;
		state.blendMode = AnimationBlendMode.Blend;
		state.enabled = true;
		return state;
	}
	
	/// <summary>
	/// Order matters: state and timers first, then the switch sets targets, then all weights ease
	/// toward those targets in the same frame.
	/// </summary>
	void Update() {	
		//Record the character's current state to decide what to do with animations
		charState = gameObject.GetComponent<ThirdPersonController>().State;
		
		//Update the timers
		sniffTimer += Time.deltaTime;
		
		//Always reset the idle timers when the character starts showing some action
		if(charState != ThirdPersonController.CharacterState.Idle) {
			idleTimer = 0;
			// Marking the sit finished means leaving Idle abandons it, and the next sit restarts
			// it from 0.
			idleSit.normalizedTime = 1f;
		}
		
		// Most locomotion branches wait for tumble.normalizedTime > 1, so a Tumble finishes before
		// other clips take over.
		switch(charState) {
		case ThirdPersonController.CharacterState.Idle:
			//Can't play a jumprun unless we're actually running
			playedJumpRun = false;
			//This is the reset animation; once we're done with everything else
			if(tumble.normalizedTime > 1f) {
			
				//Choose from any currently idle behaviours
				ChooseIdle();
			
			}
			break;
		case ThirdPersonController.CharacterState.Walking:
			playedJumpRun = false;
			playedRunAnticipation = false;
			if(tumble.normalizedTime > 1f) {
			
				//Enact appropriate walking behaviour
				ResetAllWeights(walk.name);
				
				// Held button here, unlike the press check in Trotting, keeps resetting the timer,
				// so sniffing lasts as long as the button is held plus sniffForSeconds.
				if(Input.GetMouseButton(1))
				{
					sniffTimer = 0;
				}
				
				if(sniffTimer < sniffForSeconds) {
					// Overrides the walk target just set, since each ResetAllWeights call replaces
					// every target.
					ResetAllWeights(sniffWalk.name);
				}
			
			}
			break;
		case ThirdPersonController.CharacterState.Trotting:
			playedJumpRun = false;
			playedRunAnticipation = false;
			
			if(tumble.normalizedTime > 1f)
			{
				//Set up the layers appropriately
				if(additiveBark.normalizedTime > 1f)
				{
						// The additive bark keeps its target of 1 only while it is still playing
						// (normalizedTime 1 or less).
						ResetAllWeights(trot.name);
				}
				else
				{
						ResetAllWeights(trot.name, additiveBark.name);				
				}
				
				//Floaty sniffy stuff
				if(Input.GetMouseButtonDown(1)) {
					sniffTimer = 0;
				}
				
				if(sniffTimer < sniffForSeconds) {
					// Sniffing replaces the trot and bark targets, so a playing bark fades out.
					ResetAllWeights(sniffTrot.name);
				}	
				if (playedBarkTrot)
				{
					// Restricts the bark to laikaNeck and its children so the trot keeps animating
					// the rest of the body.
					additiveBark.AddMixingTransform(laikaNeck);
					ResetAllWeights(trot.name, additiveBark.name);
					additiveBark.normalizedTime = 0f;
					playedBarkTrot = false;
					playedBarkIdle = false;
					playedBarkRun = false;
				}
			}
			break;
		case ThirdPersonController.CharacterState.Running:	
			//It has been reset; need to play again
			playedJumpRun = false;
			if(tumble.normalizedTime > 1f)
			{
				//Play the jerk anticipation start frame if we didn't already
				if(!playedRunAnticipation) {
					playedRunAnticipation = true;
					runAnticipation.normalizedTime = 0;
					// Run is delayed until this clip passes normalizedTime 1; in between the Jerk
					// target simply stays at 1.
					ResetAllWeights(runAnticipation.name);
				} else if(runAnticipation.normalizedTime > 1f) {
											
					if(additiveBark.normalizedTime > 1f)
					{	
						ResetAllWeights(run.name);
					}
					else
					{
						ResetAllWeights(run.name, additiveBark.name);									
					}
				
				}
				if (playedBarkRun)
				{
					additiveBark.AddMixingTransform(laikaNeck);
					ResetAllWeights(run.name, additiveBark.name);
					
					
					
					//Resets the bark so we need this check
					additiveBark.normalizedTime = 0f;
					playedBarkRun = false;
					playedBarkTrot = false;
					playedBarkIdle = false;
				}
				
			}
			break;
		case ThirdPersonController.CharacterState.JumpAnticipation:
			//Resetting the normalizedTime to zero resets the weight
			if(weightTargets[anticipation.name] < 1f) {
				anticipation.normalizedTime = 0f;
				ResetAllWeights(anticipation.name);
			}
			break;
		case ThirdPersonController.CharacterState.Jumping:
			//Resetting the normalized time resets the weight
			if(weightTargets[jump.name] < 1f) {
				//Determine speed of animation based on relationship between jumpduration in controller and animation length
				float jumpDuration = gameObject.GetComponent<ThirdPersonController>().JumpDuration;
				// Fits the clip to the controller's jump time; e.g. length 0.8 and duration 0.4
				// gives speed 2, so the clip ends after 0.4 seconds.
				jump.speed = jump.length / jumpDuration;
				jump.normalizedTime = 0f;
				ResetAllWeights(jump.name);
			}		
			break;
		case ThirdPersonController.CharacterState.Landing:
			//Resetting the normalized time resets the weight
			if(weightTargets[land.name] < 1f) {
				land.normalizedTime = 0f;
				ResetAllWeights(land.name);
			}		
			break;
		case ThirdPersonController.CharacterState.Push:
			ResetAllWeights(push.name);
			break;
		case ThirdPersonController.CharacterState.Pull:
			ResetAllWeights(pull.name);
			break;
		case ThirdPersonController.CharacterState.Dig:
			ResetAllWeights(dig.name);
			break;		
		case ThirdPersonController.CharacterState.Eat:
			if(weightTargets[eat.name] < 1f) {
				eat.normalizedTime = 0f;
				ResetAllWeights(eat.name);
			}
			break;
		case ThirdPersonController.CharacterState.JumpRun:
			if(charState == ThirdPersonController.CharacterState.JumpRun && !playedJumpRun) {
				jumpRun.normalizedTime = 0f;
				playedJumpRun = true;
				ResetAllWeights(jumpRun.name);
			}
			break;
		case ThirdPersonController.CharacterState.Aligned:
			// Aligned is shown with the box interaction loop.
			ResetAllWeights(boxInteraction.name);
			break;
		case ThirdPersonController.CharacterState.IdleWind:		
			if(tumble.normalizedTime > 1f)
			{	
				ResetAllWeights(idleWind.name);
			}
			break;
		case ThirdPersonController.CharacterState.WalkWind:			
			if(tumble.normalizedTime > 1f)
				{
					ResetAllWeights(walkWind.name);
				}
			break;
		case ThirdPersonController.CharacterState.WalkWindLeft:			
			if(tumble.normalizedTime > 1f)
				{
					ResetAllWeights(walkInWindLeft.name);
				}
			break;
		case ThirdPersonController.CharacterState.WalkWindBehind:			
			if(tumble.normalizedTime > 1f)
				{
					ResetAllWeights(walkInWindBehind.name);
				}
			break;
		case ThirdPersonController.CharacterState.UselessJump:		
			if(weightTargets[uselessJump.name] < 1f) {
				uselessJump.normalizedTime = 0f;
				ResetAllWeights(uselessJump.name);
			}
			break;
		case ThirdPersonController.CharacterState.BeingSmacked:		
			if(weightTargets[smack.name] < 1f) {
				smack.normalizedTime = 0f;
				ResetAllWeights(smack.name);
			}
			break;
		case ThirdPersonController.CharacterState.Tumble:		
			if(weightTargets[tumble.name] < 1f) {
				tumble.normalizedTime = 0f;
				ResetAllWeights(tumble.name);
			}
			break;
		}
		
		//Lerp all of the animation weights to their targets
		//Apply on a per-animation basis because different animations have different weight changes
		//e.g., for something like jumping, the weight should change as quickly as possible for snappiness
		foreach(AnimationState a in animation) {
			if(blendMultipliers.ContainsKey(a.name)) {
				// Moves a fraction of the remaining gap each frame; e.g. weight 0, target 1,
				// deltaTime 0.02 and multiplier 4 gives 0.08, then 0.08 + 0.92 × 0.08 next frame,
				// approaching 1.
				a.weight += (weightTargets[a.name] - a.weight) * Time.deltaTime * blendMultipliers[a.name];
			}
		}
		
	}
	
	/// <summary>
	/// Tries, in priority order, a new sniff press, an ongoing sniff, a bark request, a sit after
	/// nine idle seconds, and otherwise plain idle with an occasional bark or roll.
	/// </summary>
	private void ChooseIdle() {
		
		idleTimer += Time.deltaTime;
		
		//Reset this
		playedRunAnticipation = false;
		
		//If sniffed, start sniffing
		if(Input.GetMouseButtonDown(1)) {
			playedSniffIdle = false;
			sniffTimer = 0;
		} else if(sniffTimer < sniffForSeconds) {
			
			//Only play sniff one at a time
			if(!playedSniffIdle) {
				sniffFromIdle.normalizedTime = 0;
				ResetAllWeights(sniffFromIdle.name);
				playedSniffIdle = true;
			} else if(sniffFromIdle.normalizedTime > 1f) {
				// After the lead-in passes normalizedTime 1, the looping sniff takes over until
				// the window ends.
				ResetAllWeights(sniffIdle.name);
			}
			// Holding idleTimer at 0 keeps a sit from starting during a sniff.
			idleTimer = 0;
		} else if(playedBarkIdle) {
			//Ensure we only play a short bark
			if(Time.time < transform.GetComponent<Actions>().BarkStartTime + animation[idleBark.name].length/1.5f) {
				idleBark.normalizedTime = 0;
				ResetAllWeights(idleBark.name);
				idleTimer = 0;
			}
			
			playedBarkIdle = false;
			
		} else if(idleTimer > 9f && weightTargets[idleSit.name] < 1f) {
			ResetAllWeights(idleSit.name);
			idleSit.normalizedTime = 0f;
			sitCounter++;
			hasBarked = false;
			hasRolled = false;
		} else if(idleSit.normalizedTime > 1f && idleBark.normalizedTime > 1f && roll.normalizedTime > 1f){
			ResetAllWeights(idle.name);
			
			// This branch has just cleared the sit target, so without this reset a timer over 9
			// would start another sit on the next frame.
			if(idleTimer > 9f)
			{
				idleTimer = 0;
			}
			
			// sitCounter starts at 0, so a bark comes before the first sit; after the first sit
			// the counter is 1 and a roll comes two seconds later, after the second sit a bark
			// four seconds later.
			if(idleTimer > 4f && sitCounter % 2 == 0 && !hasBarked) {
				ResetAllWeights(idleBark.name);
				idleBark.normalizedTime = 0;
				idleTimer = 0;
				hasBarked = true;
				gameObject.GetComponent<Actions>().playYap();
			}
			if(idleTimer > 2f && sitCounter % 2 == 1 && !hasRolled) {
				ResetAllWeights(roll.name);
				roll.normalizedTime = 0;
				idleTimer = 0;
				hasRolled = true;
			}
		}
	}
	
	/// <summary>
	/// Sets the named clip's target to 1 and every other clip's to 0, so the latest call replaces
	/// any earlier choice; a name not on the component leaves all targets at 0.
	/// </summary>
	private void ResetAllWeights(string exceptAnim) {
		foreach(AnimationState a in animation) {
			if(a.name == exceptAnim) {
				weightTargets[a.name] = 1f;
			} else {
				weightTargets[a.name] = 0f;
			}
		}
	}
	
	/// <summary>
	/// Two-target form, used to layer the additive bark over a locomotion clip.
	/// </summary>
	private void ResetAllWeights(string exceptAnim, string exceptAnim2) {
		foreach(AnimationState a in animation) {
			if(a.name == exceptAnim || a.name == exceptAnim2) {
				weightTargets[a.name] = 1f;
			} else {
				weightTargets[a.name] = 0f;
			}
		}
	}
}
