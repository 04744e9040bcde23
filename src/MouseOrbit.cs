/*
 * Moves the camera in LateUpdate in one of three modes. MouseOrbit turns mouse and zoom input into
 * yaw x, pitch y and distance around Target, and can auto-turn toward its motion. It then pulls
 * the camera in front of walls, eases its height, and keeps it above recent water or adds blue
 * fog. FallAbove orbits looking down. SetPosition glides toward a transform and reports
 * TargetReached, which Level2Controller polls.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
	public Transform Target;
	public CameraModes CameraMode;
	public bool FollowPlayer = true;
	public Transform SetPosition;
	
	public float LerpSpeed = 1.0f;
	public float SlerpSpeed = 1.0f;
	
	float constantSpeed = 1.0f;
	public float MouseSensitivity = 500.0f;
	public float WheelSensitivity = 350.0f;
	public float yMin = -3.0f;
	public float yMax = 90.0f;
	
	public float yMin2 = -90.0f;
	public float yMax2 = 90.0f;
	public float yMinOculus = 25.0f;
	public float yMaxOculus = 60.0f;

	public float distance = 4.0f;
	public float dMin = 1.3f;
	public float dMax = 20.0f;

	public float lerpXZspeed = 5;
	public float ZoomSpeed = 5;
	public float ConstantSpeed{
		get{
			return constantSpeed;
		}
		set{
			constantSpeed = value;
		}
	}
	
	float constantSpeedSeconds = 0;
	/// <summary>
	/// Setting this derives constantSpeed as the current distance to SetPosition over the given
	/// seconds, e.g. 10 units over 5 s gives 2 units/s, so SetPosition must already be assigned.
	/// Zero or less resets the speed to 1.
	/// </summary>
	public float ConstantSpeedSeconds{
		get{
			return constantSpeedSeconds;
		}
		set{
			constantSpeedSeconds = value;
			if (constantSpeedSeconds >0){
				constantSpeed = Vector3.Distance(SetPosition.position,transform.position)/constantSpeedSeconds;
			}
			else{
				constantSpeed = 1.0f;
			}
		}
	}
	
	/// <summary>
	/// These hold the orbit yaw and pitch in degrees, seeded from the starting rotation.
	/// </summary>
	float x = 0;
	float y = 0;
	
	// Use this for initialization
	void Start () {
		x = transform.eulerAngles.y;
		y = transform.eulerAngles.x;
		if (Target) tPosition = Target.position;
	}
	float keySafeTime;
	public bool AutorotateCamera;
	void Update(){
		if (Input.GetButton("Fire3")){
			// Holding Fire3 keeps pushing keySafeTime forward, so one press toggles autorotation
			// once. Another toggle needs the button released for keySafe seconds.
			if (Time.time > keySafeTime) AutorotateCamera = !AutorotateCamera;
			keySafeTime = Time.time + keySafe;
		}
	}
	public float TinyBit = 0.1f;
	public float SmoothDampSpeed = 50;
	bool SkipLerp;
	public float MaxCameraYDistance = 10;
	public float keySafe = 0.3f;
	/// <summary>
	/// Makes the next MouseOrbit-mode frame skip wall avoidance and smoothing, snapping straight to
	/// the orbit position.
	/// </summary>
	public void CameraFollow(){
		SkipLerp = true;
	}
	public bool lerpXZ;
	Vector3 tPosition;
	bool renderBlue;
	public Color waterColor = new Color(0.372f,0.467f,0.55f,0.5f);
	float TimeLastStone;
	public bool AlwaysUnderwaterCamera;
	float TimeLastInWater;
	float LastWaterElevation;
	public float WallPadding = 0.5f;
	void LateUpdate () {
		switch (CameraMode){
		case CameraModes.MouseOrbit:
			if (Target){
				//rotate target y by mouse input
				x += Input.GetAxis("Mouse X") * MouseSensitivity * Time.deltaTime;
				y -= Input.GetAxis("Mouse Y") * MouseSensitivity * Time.deltaTime;
				distance-= Input.GetAxis("Mouse ScrollWheel")*WheelSensitivity*Time.deltaTime;
				if (Input.GetButton("ZoomIn")){
					distance -= ZoomSpeed*Time.deltaTime;
				}
				if (Input.GetButton("ZoomOut")){
					distance += ZoomSpeed*Time.deltaTime;
				}
				distance = Mathf.Clamp(distance,dMin,dMax);
				if (distance > 0){
					y=ClampAngle(y, yMin, yMax);
				}
				else{
					y=ClampAngle(y, yMin2, yMax2);
				}
				// lerpXZ smooths only the horizontal follow point; height tracks Target
				// immediately.
				if (lerpXZ){
					float height = Target.position.y;
					tPosition = Vector3.Lerp(tPosition,Target.position,lerpXZspeed * Time.deltaTime);
					tPosition.y = height;
				}
				else{
					tPosition = Target.position;
				}
				Quaternion rotation = Quaternion.Euler(y,x,0);
				// Above 1 unit/s of horizontal speed, the view turns toward the heading, faster as
				// speed grows. x is rewritten so mouse yaw continues from there.
				if (AutorotateCamera){
					Vector3 velocity = Target.rigidbody.velocity;
					velocity.y = 0;
					if (velocity.magnitude > 1.0f){
						Quaternion tRotation = Quaternion.LookRotation(velocity);
						rotation = Quaternion.Slerp(rotation,tRotation, TinyBit*Time.deltaTime*Target.rigidbody.velocity.magnitude);
						x = rotation.eulerAngles.y;
						rotation = Quaternion.Euler(y,x,0);
					}
				}
				Vector3 CameraPosition = rotation * new Vector3(0,0,-distance) + tPosition;
				if (SkipLerp) {
					SkipLerp= false;
				}
				else{
					// AvoidWalls also writes y from the rotation's pitch, which lies in 0..360
					// until ClampAngle wraps it next frame.
					CameraPosition = AvoidWalls(CameraPosition,tPosition,rotation,out y);
					if (distance > 0.5f){
						CameraPosition = SmoothCamera(transform.position, CameraPosition);
					}
					Floats PlayerFloats = Target.gameObject.GetComponent<Floats>();
					if (PlayerFloats && PlayerFloats.Underwater){
						TimeLastInWater = Time.time;
						LastWaterElevation = PlayerFloats.WaterElevation;
					}
				}

				// Only the view is pitched 20 degrees up; the position above still uses the
				// unmodified orbit angle.
				Vector3 Angles = rotation.eulerAngles;
				Angles.x -= 20;
				rotation.eulerAngles = Angles;

				bool renderblue = false;
				// For 5 s after Target was last underwater, the camera is held at least 0.5 above
				// that water level in two cases. One is AlwaysUnderwaterCamera with the camera
				// within 0.7 of that height and Target's vertical speed below 1. The other is the
				// flag being off and Stone mode absent for 10 s. Otherwise, a camera below the
				// water gets blue fog.
				if (Time.time < TimeLastInWater + 5){
					PlayerController controller = Target.gameObject.GetComponent<PlayerController>();
					if (controller && controller.playerMode == PlayerController.PlayerModes.Stone){
						TimeLastStone = Time.time + 10;
					}

					if ((AlwaysUnderwaterCamera && Mathf.Abs(CameraPosition.y - (LastWaterElevation + 0.5f)) < 0.7f && Mathf.Abs(Target.rigidbody.velocity.y)<1) || (!AlwaysUnderwaterCamera && TimeLastStone < Time.time)){
						CameraPosition.y = Mathf.Max(CameraPosition.y,LastWaterElevation+0.5f);
					}
					else{
						if (CameraPosition.y < LastWaterElevation){
							renderblue = true;
						}
					}
				}
				// Fog and audio change only on transitions, tracked by renderBlue.
				if (renderblue && !renderBlue){
					RenderSettings.fog = true;
					RenderSettings.fogColor = waterColor;
					RenderSettings.fogDensity = 0.07f;
					renderBlue = true;
					AudioController.Stop("Jungle");
				}
				if (!renderblue && renderBlue){
					RenderSettings.fog = false;
					RenderSettings.fogColor =  new Color(0.5f,0.5f,0.5f,1);
					RenderSettings.fogDensity = 0.01f;
					renderBlue = false;
					AudioController.Play("Jungle");
				}

				transform.rotation = rotation;
				transform.position = CameraPosition;
			}
			break;
		case CameraModes.FallAbove:
			if (Target){
				x += Input.GetAxis("Mouse X") * MouseSensitivity * Time.deltaTime;
				y -= Input.GetAxis("Mouse Y") * MouseSensitivity * Time.deltaTime;
				distance-= Input.GetAxis("Mouse ScrollWheel")*WheelSensitivity*Time.deltaTime;
				if (Input.GetButton("ZoomIn")){
					distance -= ZoomSpeed*Time.deltaTime;
				}
				if (Input.GetButton("ZoomOut")){
					distance += ZoomSpeed*Time.deltaTime;
				}
				distance = Mathf.Clamp(distance,dMin,dMax);

				// Pitch stays between 45 and 90, looking down at Target, with no wall checks or
				// smoothing.
				y=ClampAngle(y, 45, 90);

				Quaternion rotation = Quaternion.Euler(y,x,0);
				Vector3 CameraPosition = rotation * new Vector3(0,0,-distance) + Target.position;
				
				transform.rotation = rotation;
				transform.position = CameraPosition;
			}
			break;
		case CameraModes.SetPosition:
			// TargetReached stays true only on frames where neither the 0.25 distance check nor
			// the 1 degree angle check moves the camera.
			targetReached = true;
			
			if (SetPosition && Vector3.Distance(transform.position,SetPosition.position)>0.25f){
				if (ConstantSpeedSeconds > 0){
					transform.position = transform.position+Vector3.Normalize(SetPosition.position-transform.position)*constantSpeed*Time.deltaTime;
				}
				else{
					transform.position = Vector3.Lerp(transform.position,SetPosition.position,Time.deltaTime*LerpSpeed);
				}
				targetReached = false;
			}
			Quaternion targetRotation = new Quaternion();
			if (Target && FollowPlayer){
				targetRotation = Quaternion.LookRotation(Target.position- transform.position);
			}
			else if (SetPosition){
				targetRotation = SetPosition.rotation;
			}
			if (Quaternion.Angle(transform.rotation,targetRotation)>1){
				transform.rotation = Quaternion.Slerp(transform.rotation,targetRotation,Time.deltaTime*SlerpSpeed);
				// y follows the pitch so orbit mode resumes from the current view.
				y = transform.rotation.eulerAngles.x;
				targetReached = false;
			}
			break;
		}
	}
	bool targetReached = false;
	public bool TargetReached{
		get{
			return targetReached;
		}
	}
	/// <summary>
	/// Only height is eased: x and z snap to toPosition. y lerps with weight
	/// SmoothDampSpeed*deltaTime, so 50*0.01 moves halfway and 0.02 or more snaps, and it stays
	/// within MaxCameraYDistance of the target.
	/// </summary>
	Vector3 SmoothCamera(Vector3 fromPosition, Vector3 toPosition){
		float YFrom = fromPosition.y;
		float YTo = toPosition.y;
		YFrom = Mathf.Lerp(YFrom,YTo,SmoothDampSpeed * Time.deltaTime);
		YFrom = Mathf.Clamp(YFrom,YTo-MaxCameraYDistance,YTo+MaxCameraYDistance);
		return new Vector3(toPosition.x,YFrom,toPosition.z);
	}
	/// <summary>
	/// Linecasts on layer mask 1 from player to camera. A hit farther than 1.5 puts the camera
	/// WallPadding of the way from the hit toward the player (a hit at 4 with 0.5 gives 2). A hit
	/// at 0.4 to 1.5 uses the hit point, and nearer hits are ignored.
	/// </summary>
	Vector3 AvoidWalls(Vector3 cameraPosition, Vector3 playerPosition, Quaternion rotation, out float y){
		y = rotation.eulerAngles.x;
		RaycastHit wallHit = new RaycastHit();
		if (Physics.Linecast(playerPosition, cameraPosition, out wallHit, 1))
		{
			if (Vector3.Distance(wallHit.point,playerPosition) > 0.4f){
				if (Vector3.Distance(wallHit.point,playerPosition) > 1.5f){
					return Vector3.Lerp(wallHit.point,playerPosition,WallPadding);
				}
				return wallHit.point;
			}
			else{
				return cameraPosition;
			}
		}
		else{
			return cameraPosition;
		}
	}

	public enum CameraModes {MouseOrbit, SetPosition, FallAbove};
	/// <summary>
	/// Wraps into -180..180 and then clamps, so 350 becomes -10, and with yMin -3 the result is -3.
	/// </summary>
	private static float ClampAngle(float angle, float min, float max) {
		while (angle < -180){
			angle+=360;
		}
		while (angle > 180){
			angle-=360;
		}
		return Mathf.Clamp(angle,min,max);
	}
}
