/*
 * Plays a scripted camera intro for the second level. Start plays jungle ambience and music, turns
 * off the player's gravity and spawns clouds. Update then runs a timeline from LevelStart. It
 * sends MouseOrbit to four set transforms, then follows the player, enables gravity at 12.1 s and
 * returns to mouse orbit at 20 s.
 */
using UnityEngine;

public class Level2Controller : MonoBehaviour {

	public Transform cameraPosition;
	public Transform playerPosition;
	public Transform setCamera1;
	public Transform setCamera2;
	public Transform setCamera3;
	public Transform setCamera4;

	float LevelStart;

	public float NumAnywhereClouds = 150;
	public float NumStaticClouds = 150;
	public Transform CloudHolder;


	void Start () {
		WoodenClouds.killCloudsByElev = false;
		AudioController.Play("Jungle",cameraPosition, 0.4f, 0,0);
		AudioController.PlayMusic("LandingMusic",cameraPosition, 0.4f, 22, 0);
		LevelStart = Time.time;
		StickCamera(cameraPosition,false,5,1,1,0);

		playerPosition.rigidbody.useGravity = false;
		GameObject WC;
		// With a float limit the loop runs ceil(NumAnywhereClouds/2) times: 150 gives 75, and 151
		// gives 76 (i = 0..75 while i < 75.5).
		for (int i = 0;i<NumAnywhereClouds/2.0f;i++){
			WC = Instantiate(Resources.Load("WoodenCloudLevel2")) as GameObject;
			AttachTo(CloudHolder,WC.transform);
		}
		for (int i = 0;i<NumAnywhereClouds/2.0f;i++){
			WC = Instantiate(Resources.Load("WoodenCloudLevel2Shadow")) as GameObject;
			AttachTo(CloudHolder,WC.transform);
		}
		for (int i = 0;i<NumStaticClouds;i++){
			WC = Instantiate(Resources.Load("WoodenCloudLevel2Static")) as GameObject;
			AttachTo(CloudHolder,WC.transform);
		}
	}

	void AttachTo(Transform parent, Transform Child){
		if (parent){
			Child.parent = parent;
		}
	}

	/// <summary>
	/// Switches MouseOrbit to SetPosition mode toward position. A positive Duration only arms
	/// CameraTimer, so the hold is counted from when the camera arrives. Clearing RestoreCameraTime
	/// drops any restore pending from an earlier call.
	/// </summary>
	void StickCamera(Transform position,bool follow = false, float Duration = 5, float lerpSpeed = 1, float slerpSpeed = 1,float constantSpeedSeconds = 0){
		MouseOrbit Orbit = cameraPosition.gameObject.GetComponent<MouseOrbit>();
		Orbit.CameraMode = MouseOrbit.CameraModes.SetPosition;
		Orbit.FollowPlayer = follow;
		Orbit.SetPosition = position;
		Orbit.LerpSpeed = lerpSpeed;
		Orbit.SlerpSpeed = slerpSpeed;
		Orbit.ConstantSpeedSeconds = constantSpeedSeconds;
		CameraTimer = 0;
		RestoreCameraTime = 0;
		if (Duration>0) CameraTimer = Duration;
	}
	void SlowDownTime(float timeScale, float Duration = 0){
		Time.timeScale = timeScale;
		if (Duration>0) RestoreSpeedTime = Time.time+Duration;

	}
	float RestoreSpeedTime;
	float CameraTimer;
	float RestoreCameraTime;
	/// <summary>
	/// Once the camera reports TargetReached, CameraTimer becomes an absolute RestoreCameraTime
	/// (Duration 4 with arrival at t = 10 gives t = 14), after which orbit mode returns. Zero means
	/// not armed for every timer here, and RestoreSpeedTime likewise puts timeScale back to 1.
	/// </summary>
	void CheckRestore(){
		if (CameraTimer!=0){
			MouseOrbit Orbit = cameraPosition.gameObject.GetComponent<MouseOrbit>();
			if (Orbit.TargetReached){
				RestoreCameraTime = Time.time + CameraTimer;
				CameraTimer = 0;
			}
		}
		if (RestoreCameraTime!=0 && RestoreCameraTime<Time.time){
			RestoreCameraTime = 0;
			cameraPosition.gameObject.GetComponent<MouseOrbit>().CameraMode = MouseOrbit.CameraModes.MouseOrbit;
		}
		if (RestoreSpeedTime!=0 && RestoreSpeedTime<Time.time){
			RestoreSpeedTime = 0;
			Time.timeScale = 1;
		}
	}


	int StepComplete;
	void Update () {
		CheckRestore();
		// Each step fires once because it raises StepComplete past its own guard. After a long
		// frame, several due steps run in the same Update in order, and the last StickCamera call
		// wins.
		if (Time.time - LevelStart > 0.30f && StepComplete < 5){
			StickCamera(setCamera1,false,4,0.2f,1,5);
			StepComplete = 5;
		}
		if (Time.time - LevelStart > 5 && StepComplete < 12){
			StickCamera(setCamera2,false,4,0.2f,0.1f,1.5f);
			StepComplete = 12;
		}
		if (Time.time - LevelStart > 6.5f && StepComplete < 14){
			StickCamera(setCamera3,false,4,0.2f,0.1f,1.5f);
			StepComplete = 14;
		}
		if (Time.time - LevelStart > 8 && StepComplete < 15){
			StickCamera(setCamera4,false,4,0.2f,0.4f,4);
			StepComplete = 15;
		}
		if (Time.time - LevelStart > 12 && StepComplete < 17){
			StickCamera(setCamera4,true,4,0.2f,0.4f,0);
			StepComplete = 17;
		}
		if (Time.time - LevelStart > 12.1f && StepComplete < 18){
			playerPosition.rigidbody.useGravity = true;
			StepComplete = 18;
		}
		if (Time.time - LevelStart > 20 && StepComplete < 19){
			cameraPosition.gameObject.GetComponent<MouseOrbit>().CameraMode = MouseOrbit.CameraModes.MouseOrbit;
			StepComplete = 19;
		}
	}
}
