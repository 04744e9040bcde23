/*
 * Controls the player's ball from each FixedUpdate. It maps the input axes into camera-relative
 * directions and applies them with force and torque, or with a set velocity in Arcade mode. It
 * also handles brake assist, jump bounciness, a velocity cap and dust placement. Collision
 * callbacks play impact and rolling sounds, toggle dry or wet dust and apply jumps. SetMode
 * switches between Normal and Stone, changing the material and buoyancy, and can revert after a
 * timeout. The AlreadyJumped flag is shared between FixedUpdate and both collision callbacks.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

        private GameObject camera;

		public ControlType controlType;
		public float speed = 50;
		public float Jump = 10;

		public PlayerModes playerMode;

		private float originalBounciness;
		private PhysicMaterialCombine originalBouncinessCombine;

		public float StoneSlowRatio = 0.2f;

		public float jumpBounciness = 1;
		public PhysicMaterialCombine jumpBouncinessCombine = PhysicMaterialCombine.Multiply;

		public Material normalMaterial;
		public Material stoneMaterial;

		public bool AutomaticBreakAssist = true;

		/// <summary>
		/// Time at which a timed mode reverts to Normal; zero means no pending revert.
		/// </summary>
		float ResetTime;
		/// <summary>
		/// True from Start until the player first drops below a height of 25; input is ignored
		/// until then.
		/// </summary>
		bool StartOfGame;
		public bool lockStone;

		public float PitchYOffset = 0;

		public float arcadeSpeedBoost = 5;

		public bool AlreadyJumped = false;

		public float WaterBouyancyAdjust = 1;

		public float StoneFloats = 1;
		public float RubberFloats = 40;

		public float DustDryOffset = -0.5f;
		public float DustWetOffset = -2f;

		public Transform dustWet;
		public Transform dustDry;

		public float VolumeRatio = 10;
		public float PitchRatio = 1f;

		public float PitchOffset = 1f;

		public float rockVolume = 1;

		public bool UseDust = true;
		bool DebuggingFlag = false;

		private bool PlayingStoneSound;

        void Animate(PlayerModes from, PlayerModes to)
        {
            if (from == PlayerModes.Normal && to == PlayerModes.Stone)
            {
            }

            if (from == PlayerModes.Stone && to == PlayerModes.Normal)
            {
            }
        }

        void SetMaterial(PlayerModes to)
        {
            switch (to)
            {
                case PlayerModes.Normal:
                    renderer.material = normalMaterial;
            	   Floats iAmNormal = gameObject.GetComponent<Floats>();
               	if(iAmNormal){
			       iAmNormal.Density = RubberFloats;
               	   // Upforce is Density times WaterBouyancyAdjust: with defaults, rubber gets 40 *
               	   // 1 = 40 and stone gets 1 * 1 = 1.
               	   iAmNormal.Upforce = iAmNormal.Density * WaterBouyancyAdjust;
			       }
                    break;
                case PlayerModes.Stone:
                    renderer.material = stoneMaterial;
					Floats iAmStone = gameObject.GetComponent<Floats>();
					if(iAmStone){
					iAmStone.Density = StoneFloats;
					iAmStone.Upforce = iAmStone.Density * WaterBouyancyAdjust;
					}
                    break;
            }
        }

        /// <summary>
        /// The mode changes the material first and then records it. A positive howLong schedules a
        /// return to Normal; any other value cancels a pending one.
        /// </summary>
        public void SetMode(PlayerModes mode = PlayerModes.Normal, float howLong = 0)
        {
            Animate(playerMode, mode);
            SetMaterial(mode);
            playerMode = mode;

            if (howLong > 0)
            {
                ResetTime = Time.time + howLong;
            }
            else ResetTime = 0;
        }
        void CheckResetMode()
        {
            // SetMode with no arguments restores Normal and, since howLong is 0, clears the timer.
            if (ResetTime > 0 && Time.time > ResetTime)
            {
                ResetTime = 0;
                SetMode();
            }
        }

        public enum PlayerModes
        {
            Normal,
            Stone,
        }

        public enum ControlType
        {
            PhysX,
            Arcade,
        }

        // Use this for initialization
        void Start()
        {
            camera = GameObject.FindGameObjectWithTag("MainCamera");
            if (camera == null)
            {
                Debug.Log("Cannot find Camera");
            }
            // The collider's bounce settings are saved so the jump-button override can be undone
            // every step.
            originalBounciness = collider.material.bounciness;
            originalBouncinessCombine = collider.material.bounceCombine;
	     StartOfGame = true;

        }

        void FixedUpdate()
        {

		// Cleared every physics step so that the collision callbacks that follow can each allow at
		// most one jump in total.
		AlreadyJumped = false;


        	// lockStone keeps a timed mode from expiring.
        	if(!lockStone)
        	CheckResetMode();

            float inputX = Input.GetAxis("Horizontal");
            float inputZ = Input.GetAxis("Vertical");

	     // StartOfGame, once cleared, is never set again.
	     if(transform.position.y < 25){
					StartOfGame = false;
		}

            //check on
            if(StartOfGame){
             inputX = 0;
             inputZ = 0;

	     }


            // The input is rotated by the camera's yaw. At a yaw of 90, sin is 1 and cos is 0, so
            // pushing forward (inputZ = 1) gives newX = 1 and newZ = 0, a push along world +X.
            float y = camera.transform.localEulerAngles.y;

            var sin = Mathf.Sin(Mathf.Deg2Rad * y);
            var cos = Mathf.Cos(Mathf.Deg2Rad * y);


            float newZ = inputZ * cos - inputX * sin;
            float newX = inputZ * sin + inputX * cos;

            Vector3 movement = new Vector3(newX, 0.0f, newZ);
            // This axis is perpendicular to the movement in the ground plane. For movement (1,0,0)
            // it is (0,0,-1), which rolls the ball toward +X.
            Vector3 rotationAxis = new Vector3(newZ, 0, -newX);


		if ((controlType == ControlType.PhysX))
		{

			// A ray must find ground within 0.65 units below the center. Each horizontal velocity
			// component opposing the input is then halved, for example vx 4 with input toward -X
			// becomes 2.
			if (AutomaticBreakAssist && Physics.Raycast(transform.position, Vector3.down, 0.65f ))
			{
				Vector3 currentVelocity = rigidbody.velocity;

				if (currentVelocity.x > 0 && movement.x < 0 || (currentVelocity.x < 0 && movement.x > 0))
				{
					currentVelocity.x *= 0.5f;
				}
				if (currentVelocity.z > 0 && movement.z < 0 || (currentVelocity.z < 0 && movement.z > 0))
				{
					currentVelocity.z *= 0.5f;
				}

				rigidbody.velocity = currentVelocity;
			}

			if(playerMode == PlayerModes.Normal){
				 rigidbody.AddForce(movement * speed * Time.deltaTime);
			}
			else if(playerMode == PlayerModes.Stone){ //works best on tilted platform if it's linear acceleration
				 // Stone mode scales the push by StoneSlowRatio: 0.2 with defaults, so a fifth of
				 // the normal force. Torque is the same in both modes.
				 rigidbody.AddForce(movement * speed * StoneSlowRatio *  Time.deltaTime);
			}
				 rigidbody.AddTorque(rotationAxis * speed * Time.deltaTime);
		}
                

            else if (controlType == ControlType.Arcade)
            {
                //set velocity to direction
                movement *= arcadeSpeedBoost * speed * Time.deltaTime;
                // Arcade sets horizontal velocity directly but keeps the vertical component so
                // gravity and jumps still work.
                movement.y = rigidbody.velocity.y;
                rigidbody.velocity = movement;

                rigidbody.AddTorque(rotationAxis * speed * Time.deltaTime);
            }


		// Holding Jump or Fire1 in Normal mode swaps in the jump bounce settings; otherwise the
		// saved ones are restored every step.
		if((Input.GetButton("Jump") || Input.GetButton("Fire1")) && playerMode == PlayerModes.Normal){
				this.gameObject.collider.material.bounceCombine = jumpBouncinessCombine;
				this.gameObject.collider.material.bounciness = jumpBounciness;
		}
		else{
			this.gameObject.collider.material.bounceCombine = originalBouncinessCombine;
			this.gameObject.collider.material.bounciness = originalBounciness;
		}

//          Setting MaxVelocity
	Vector3 newVelocity = rigidbody.velocity;
	// Velocity magnitude is capped at 150 in any direction.
	newVelocity = Vector3.ClampMagnitude(newVelocity, 150);
	rigidbody.velocity = newVelocity;


	Vector3 curPos = this.gameObject.transform.position;
	curPos.y = curPos.y + DustDryOffset;
	if(dustDry){


	dustDry.transform.position = curPos;
	}
	if(dustWet){


	// curPos already includes DustDryOffset, so the wet dust sits at the sum of both offsets: -0.5
	// + -2 = -2.5 below the center with defaults.
	curPos.y = curPos.y + DustWetOffset;
	dustWet.transform.position = curPos;
	}
}


	public void OnCollisionEnter(Collision collision){

		// Impacts faster than 2 play the sound only in Normal mode. Volume grows with impact speed
		// (VolumeRatio 10 at speed 3 gives 30), and pitch rises with height.
		if (collision.relativeVelocity.magnitude > 2 && playerMode == PlayerModes.Normal) {
			float soundVol = VolumeRatio * collision.relativeVelocity.magnitude;
			audio.pitch = PitchRatio * (transform.position.y+PitchYOffset) +PitchOffset;
			audio.volume = soundVol;
			audio.Play();
		}

		//If we're touching something and we're pressing space to jump
		if (playerMode == PlayerModes.Normal) { //if we're not stone, make you jump.			
//check to see if we are in contact with a lower object.
			if(Input.GetButton("Jump") || Input.GetButton("Fire1")){
				if(collision.gameObject.transform.position.y < transform.position.y){
				// This jump sets vertical velocity to Jump/2 (5 with defaults) instead of adding
				// force. It needs the other object's position to be lower, ground within 0.65
				// units and no jump yet this step.
				if(rigidbody.velocity.y < Jump/2 && AlreadyJumped == false && Physics.Raycast(transform.position, Vector3.down, 0.65f )){
						Vector3 myVelocity = rigidbody.velocity;
						myVelocity.y = Jump /2;
						rigidbody.velocity = myVelocity;
					AlreadyJumped = true;
				}

				}
		}
            

	  }
	}
	//if we are sitting somewhere for a while, we should probably be playing our rock sound.

	public void OnCollisionStay(Collision collision){

		bool isMoving = false;
		// Rolling counts only on "Ground"-tagged surfaces with horizontal speed above 1 and ground
		// within 0.55 units.
		if(collision.collider.gameObject.tag == "Ground"){
		Vector3 myVelocity = rigidbody.velocity;
		myVelocity.y =0;
		if(myVelocity.magnitude > 1 && Physics.Raycast(transform.position, Vector3.down, 0.55f )){
		isMoving = true;
		}
		}


		// PlayingStoneSound makes the start and stop calls happen once per change rather than
		// every contact frame; leaving Stone mode always stops the sound.
		if(playerMode == PlayerModes.Stone){ //is stone
			if(isMoving && PlayingStoneSound == false ){
				//start stone noise
				PlayingStoneSound = true;
				AudioController.Play("RockSound", gameObject.transform, rockVolume);
			}

			if(!isMoving && PlayingStoneSound == true){
				//Turn off stone noise
				AudioController.Stop("RockSound");
				PlayingStoneSound = false;
			}
		}
		else{
			if(PlayingStoneSound == true){
			AudioController.Stop("RockSound");
			PlayingStoneSound = false;
			}
		}


		if (UseDust) {

			// Dust follows the Floats component's Underwater flag; with no Floats component,
			// neither effect is started.
			if(isMoving){
				Floats floats = gameObject.GetComponent<Floats>();
				if(floats){
					if(floats.Underwater){
						dustWet.particleSystem.Play();
						dustDry.particleSystem.Stop();
						Debug.Log ("Setting Dust Wet On, Dust Dry Off");
						DebuggingFlag = true;
					}
					else{
						dustDry.particleSystem.Play();
						dustWet.particleSystem.Stop();
					if(DebuggingFlag)
						Debug.Log ("Setting Dust Wet Off, Dust Dry On, We're not underwater");
					}
				}
				
			}
			else{
				// When not rolling, both dust effects stop.
				dustDry.particleSystem.Stop();
				dustWet.particleSystem.Stop();

					if(DebuggingFlag)
						Debug.Log ("Setting Both Off, We are not on the ground.");


			}
		}

		//If we're touching something and we're pressing space to jump
				if(Input.GetButton("Jump") || Input.GetButton("Fire1")){
						// This jump path needs a lower object, a vertical speed under 0.1, ground
						// within 0.55 units and no jump yet this step.
						if(collision.gameObject.transform.position.y < transform.position.y){
					       							//check to see if we are in contact with a lower object.

                   if(rigidbody.velocity.y < 0.1f && AlreadyJumped == false && Physics.Raycast(transform.position, Vector3.down, 0.55f )){
                   if(playerMode == PlayerModes.Normal){ //if we're not stone, make you jump.
                    // Adds an upward force of Jump squared, 100 with the default Jump of 10.
                    rigidbody.AddForce(0, Jump * Jump, 0 );
                    AlreadyJumped = true;
				} else if (playerMode == PlayerModes.Stone){ //if we are stone, make you jump if you're underwater.

					// A stone can jump only while its Floats component reports it underwater.
					Floats floats = gameObject.GetComponent<Floats>();
					if(floats){
						if(floats.Underwater){
							rigidbody.AddForce(0, Jump * Jump, 0 );
							AlreadyJumped = true;
						}
					}
				}


			}}}}
	}
