/*
 * Turns mouse input into the dog's actions. A left click eats food in reach, else starts digging
 * at a dig site, else asks AlignToBox for a box to grab; a short click barks, a held click growls,
 * and a right click sniffs. Eating and digging take control away and set a character state, and
 * Update finishes them after two seconds. Every sound shares one AudioSource, so a new clip
 * replaces the current one. Other scripts set CanEat, DigSite and SetIsJumping.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Actions : MonoBehaviour {

		/// <summary>
		/// Time of the last left press that went to box grabbing; set even when no box was found,
		/// so the release can still bark.
		/// </summary>
		private float tempTime;
		private float digStartTime;
		private float eatStartTime;
		private bool mouseDown;
		private bool boxDragging;
		
		/// <summary>
		/// A press released sooner than this barks; a press held longer growls.
		/// </summary>
		public float maxTimeShortClick;
		/// <summary>
		/// Read by fixed index: 0 to 2 bark, 4 and 5 yap, 7 and 8 growl, 10 sniff, 11 eat, 12 jump,
		/// so at least 13 clips are needed.
		/// </summary>
		public AudioClip[] aclips;
		public AudioSource aclip;
		public float barkMasterVolume;
		int ranBark;
		public float yapMasterVolume;
		int ranYap;
		public float growlMasterVolume;
		int ranGrowl;
		public float barkReactionRange = 200.0f;
		public float growlReactionRange =  200.0f;
		public bool isFadingOutGrowl;
		public bool hasGrowled;
		/// <summary>
		/// Subtracted from the volume once per frame, so the fade depends on frame rate; from
		/// volume 1 it reaches zero in 5 frames.
		/// </summary>
		public float fadeSpeed = 0.23f;
		public float sniffMasterVolume;
		public float sniffReactionRange =  200.0f;
		public bool hasSniffed;
		
		//Eat variables
		private bool startedEating;
		private Food canEat;
		public float eatMasterVolume;
		
		//digging variables
		private bool startedDigging;
		private DigOut digSite;
		
		//jumping
		public float jumpMasterVolume;
		int ranJump;
		/// <summary>
		/// Set through SetIsJumping and cleared by PlayJump, which waits until the source is
		/// silent.
		/// </summary>
		bool playTheJump = false;
		
		//particles
		public Texture2D bubble;
		

		private LevelGameManager gameManager;

		private ScentTrailManager scentTrailManager;
		private AlignToBox alignToBox;
		
		public bool StartedEating 
		{
			get
			{
				return startedEating;
			}
		}
		
		public Food CanEat
		{
			get
			{
				return this.canEat;
			}
			set
			{
				this.canEat = value;
			}
		}
		
		public DigOut DigSite
		{
			get
			{
				return this.digSite;
			}
			set
			{
				this.digSite = value;
			}
		}

		// Use this for initialization
		void Start () {
			gameManager = SingletonMonoBehaviour<LevelGameManager>.Instance;
			GameObject scentTrailManagerObject = GameObject.Find("ScentTrailManager");
			if(scentTrailManagerObject != null) {
				this.scentTrailManager = scentTrailManagerObject.GetComponent<ScentTrailManager>();
			}
			this.alignToBox = GetComponent<AlignToBox>();
			
			aclip.clip = aclips[0];
		}
		
		
		// Update is called once per frame
		void Update () {
		  // Digging ends once more than 2 seconds have passed since StartDig, digging at a point
		  // 20 units ahead and giving control back.
		  if(startedDigging && 
			  digSite != null && 
			  (Time.time - digStartTime) > 2.0f) {
				  this.digSite.Dig(this.transform.position + (this.transform.forward * 20.0f));
				  gameObject.GetComponent<ThirdPersonController>().SetIsControllable(true);
				  startedDigging = false;
				  
				  //Here we can eat the food if we stand on it only when we agree to get digged out of danger!!!
				  if(canEat != null && !startedEating && !GetComponent<ThirdPersonController>().UselessJumping)
				  {
					  EatFood();
				  }
		  }
		


// Eating ends after 2 seconds: scent targets within 300 units of the food are removed, the food is
// eaten and control returns.
if(startedEating && canEat != null && (Time.time -  eatStartTime) > 2.0f) {
				  SingletonMonoBehaviour<ScentTrailManager>.Instance.RemoveTargetNear(this.canEat.transform.position, 300.0f);
				  this.canEat.EatMe();
				  gameObject.GetComponent<ThirdPersonController>().SetIsControllable(true);
				  startedEating = false;

	//      temp code for dog catch state chnge
	GameObject dogCatcherObj = GameObject.FindWithTag("DogCatcher");
	// The DogCatcher is calmed only when a tagged object with that component exists.
	DogCatcher dogCatcherScript = dogCatcherObj != null ? dogCatcherObj.GetComponent<DogCatcher>() : null;
	if(dogCatcherObj != null && dogCatcherScript != null) {
		dogCatcherObj.GetComponent<DogCatcher>().Angry = false;
	}
	
}




		// Releases a grabbed box when the button is up but AlignToBox has not yet aligned with it.
		if(!this.mouseDown && this.boxDragging && !gameObject.GetComponent<AlignToBox>().GetMoveInitiationStatus())
		{
			boxDragging = false;
			gameObject.GetComponent<ThirdPersonController>().SetIsControllable(true);
		}
		
		// A left press does nothing while a box is held or digging or eating is under way; food
		// comes before digging, and digging before boxes.
		if(Input.GetMouseButtonDown(0) && !boxDragging && !startedDigging && !startedEating) {
			if(this.canEat != null && 
				  !startedEating && !GetComponent<ThirdPersonController>().UselessJumping) {
				EatFood ();
			} else if (digSite != null) {
				StartDig();
			} else {
				this.boxDragging = alignToBox.FindBestBox();
				this.tempTime = Time.time;
				this.mouseDown = true;
				if(boxDragging) {
					alignToBox.MouseDown = this.mouseDown;
					gameObject.GetComponent<ThirdPersonController>().SetIsControllable(false);
				} 
			}
			
			// Any exception from this lookup, such as when no object has that name, is caught and
			// ignored.
			try {
				StickLighter stickRef = GameObject.Find("aStickLighter").GetComponent<StickLighter>();
				stickRef.PickUpTheFuckingStick();
			} catch {
				
			}
			
		} else if (Input.GetMouseButtonDown(1)) {
			playSniff ();
			if(this.scentTrailManager != null) {
				this.scentTrailManager.Sniff();
			}
		}
			
		
		if(this.mouseDown && Input.GetMouseButtonUp(0)) {
			this.mouseDown = false;
			this.alignToBox.MouseDown = this.mouseDown;
			this.hasGrowled = false;
			// Releasing before alignment drops the box; otherwise a short click barks at a state
			// value up to 3 and fades out the growl at higher states.
			if(this.boxDragging && !gameObject.GetComponent<AlignToBox>().GetMoveInitiationStatus()) {
				this.boxDragging = false;
				gameObject.GetComponent<ThirdPersonController>().SetIsControllable(true);	
			} else if(!this.boxDragging && !startedDigging && !startedEating &&(Time.time - this.tempTime) < this.maxTimeShortClick) {
				if((int)gameObject.GetComponent<ThirdPersonController>().GetCharacterState() <= 3) {
					playBark();
				} else {
					isFadingOutGrowl = true;
				}
			}
		}
			
		// Runs every frame of a long hold, so reactions to the growl repeat each frame even though
		// the sound starts only once.
		if(!this.boxDragging && !startedDigging && !startedEating && this.mouseDown && (Time.time - this.tempTime) > this.maxTimeShortClick) {
			playGrowl();
		}
		
		if (isFadingOutGrowl) {
			aclip.volume -= fadeSpeed;
			if(aclip.volume <= 0) {
				isFadingOutGrowl = false;
				aclip.Stop();
			}
		}
		
		
		// A jump sound waits until the current clip has ended.
		if(playTheJump && !aclip.isPlaying)
		{	
		PlayJump();
		}
		
		
		
	}
	
	private float barkStartTime;
	public float BarkStartTime
	{
		get
		{
			return barkStartTime;
		}
	}
	
	/// <summary>
	/// Barks only while controllable and once more than the BarkIdle clip length divided by 1.5 has
	/// passed; a 1.5 second clip allows a bark every second. The CharAnim flag set depends on the
	/// current state.
	/// </summary>
	public void playBark() {
		
		if(!gameObject.GetComponent<ThirdPersonController>().IsControllable)
		{
			return;
		}
		
		if(Time.time > barkStartTime + animation["BarkIdle"].length / 1.5f) {
			if((int) gameObject.GetComponent<ThirdPersonController>().GetCharacterState() == 0) {
				transform.GetComponent<CharAnim>().playedBarkIdle = true; 
			}
			
			if(gameObject.GetComponent<ThirdPersonController>().GetCharacterState() == ThirdPersonController.CharacterState.Trotting) {
				transform.GetComponent<CharAnim>().playedBarkTrot = true; 
			}
			if(gameObject.GetComponent<ThirdPersonController>().GetCharacterState() == ThirdPersonController.CharacterState.Running) {
				transform.GetComponent<CharAnim>().playedBarkRun = true; 
			}
			barkStartTime = Time.time;
			ranBark = Random.Range(0,3);
			aclip.clip = aclips[ranBark];
			aclip.pitch = Random.Range(0.92f,1.02f);
			aclip.volume = barkMasterVolume + Random.Range(-0.25f,0.2f);
			aclip.Play();
			NotifyCloseObjects("ReactOnBark", barkReactionRange); // rats react on this, gate opens if dog is in front of switch, etc
		}
	}
	
	
	/// <summary>
	/// Starts only when the source is silent, choosing clip 4 or 5.
	/// </summary>
	public void playYap() {
		
		if(!gameObject.GetComponent<ThirdPersonController>().IsControllable)
		{
			return;
		}
		
		
		if(!aclip.isPlaying) {
			ranYap = Random.Range(4,6);
			aclip.clip = aclips[ranYap];
			aclip.pitch = Random.Range(0.92f,1.02f);
			aclip.volume = yapMasterVolume + Random.Range(-0.1f,0.05f);
			aclip.Play();
		}
	}
	
	/// <summary>
	/// hasGrowled limits the sound to once per press until release clears it.
	/// </summary>
	void playGrowl() {
		
		if(!gameObject.GetComponent<ThirdPersonController>().IsControllable)
		{
			return;
		}
		
		if(!aclip.isPlaying && !hasGrowled) {
			ranGrowl = Random.Range(7,9);
			aclip.clip = aclips[ranGrowl];
			aclip.pitch = Random.Range(0.98f,1.1f);
			aclip.volume = growlMasterVolume + Random.Range(-0.05f,0.1f);
			aclip.Play();
			hasGrowled = true;
		}
		NotifyCloseObjects("ReactOnGrowl", growlReactionRange); // rats react on this, gate opens if dog is in front of switch, etc
	}
	
	/// <summary>
	/// Uses clip 10 and marks hasSniffed only when the source was silent.
	/// </summary>
	void playSniff() {
		
		if(!gameObject.GetComponent<ThirdPersonController>().IsControllable)
		{
			return;
		}
		
		if(!aclip.isPlaying) {
			aclip.clip = aclips[10];
			aclip.pitch = Random.Range(0.98f,1.1f);
			aclip.volume = sniffMasterVolume + Random.Range(-0.2f,0.2f);
			aclip.Play();
			hasSniffed = true;
		}
	}
	
	
	public void PlayJump() {
		
		// Random.Range with integers excludes the upper bound, so this always picks clip 12.
		ranJump = Random.Range(12,13);
		aclip.clip = aclips[ranJump];
		aclip.pitch = Random.Range(0.98f,1.1f);
		aclip.volume = jumpMasterVolume;
		aclip.Play();
		playTheJump = false;
	}
	
	/// <summary>
	/// Sends each collider in range a strength of 1 minus distance over range; with range 200, a
	/// collider whose nearest bound is 50 away gets 0.75. Receivers without the method are skipped.
	/// </summary>
	void NotifyCloseObjects(string message, float range) {
		Vector3 playerPosition = transform.localPosition;
		 Collider[] colliders = Physics.OverlapSphere(playerPosition, range);
		 foreach(Collider c in colliders) {
			 Vector3 closestPoint = c.ClosestPointOnBounds(playerPosition);
			 float distance = Vector3.Distance(closestPoint, playerPosition);
			 float normalized = 1.0f-distance/range;
			 c.gameObject.SendMessage(message, normalized, SendMessageOptions.DontRequireReceiver);
		 }
		
	}

	private void EatFood() {
		
			this.startedEating = true;
			// Broadcast reaches the food object and all its children.
			canEat.gameObject.BroadcastMessage("KillCritter", SendMessageOptions.DontRequireReceiver);
		
			gameObject.GetComponent<ThirdPersonController>().SetIsControllable(false);
			gameObject.GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Eat);
		    eatStartTime = Time.time;
			
			aclip.clip = aclips[11];
			aclip.volume = eatMasterVolume;
			aclip.Play();

			// Only a Level1GameManager is told the food's name, with a count of 1.
			if(gameManager != null && gameManager is Level1GameManager) {
				((Level1GameManager)gameManager).FoodItemEaten(this.CanEat.name, 1);
			}	
 
		//      temp code for dog catch state change
		GameObject dogCatcherObj = GameObject.FindWithTag("DogCatcher");
		DogCatcher dogCatcherScript = dogCatcherObj != null ? dogCatcherObj.GetComponent<DogCatcher>() : null;
		if(dogCatcherObj != null && dogCatcherScript != null) {
			dogCatcherObj.GetComponent<DogCatcher>().Angry = false;
		}
		
		
		}
	
	
	private void StartDig() {
		SingletonMonoBehaviour<TutorialManager>.Instance.Disable(TutorialManager.TutorialType.Dig);
		// In Level1a every rock under the object named Rocks stops glowing once digging starts.
		if(Application.loadedLevelName == "Level1a") {
			GameObject rocksObject = GameObject.Find("Rocks");
			Transform[] rocks = rocksObject.GetComponentsInChildren<Transform>();
			foreach(Transform rock in rocks) {
				GlowControl rockGlowController = rock.gameObject.GetComponent<GlowControl>();
				if(rockGlowController != null) {
					rockGlowController.Glow(false);
				}
			}
			

		}
		gameObject.GetComponent<ThirdPersonController>().SetIsControllable(false);
		gameObject.GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Dig);
		digStartTime = Time.time;
		this.startedDigging = true;
		// Particles start 5 units ahead of the dog, pointing back toward it.
		digSite.playParticles(this.transform.position + (this.transform.forward * 5.0f), -this.transform.forward);
	}

		
		/// <summary>
		/// Acts on the object tagged Player, not on this component's own object.
		/// </summary>
		public void ForceStopBoxInteraction() {
			boxDragging = false;
			GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonController>().SetIsControllable(true);
			GameObject.FindGameObjectWithTag("Player").GetComponent<AlignToBox>().MoveInitiated = false;
		}
		
		public void SetIsJumping(bool newState)
		{
			playTheJump = newState;
		}
	
} //Class Actions
