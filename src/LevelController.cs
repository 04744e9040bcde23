/*
 * Runs the first level in two stages. In the start-box stage it raises two platforms that unlock
 * each other, spawns cubes and clouds, starts music and switches wind audio by two player sensors.
 * Dropping below stage2Start begins the falling stage. That stage clears the start-box objects,
 * spawns clouds and rocks below the player on a schedule set by StageFallingStart, resets the
 * player after a rock hit via the static PlayerHit flag, and finally loads the landing scene.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {

	Vector3 PurpleStart;
	Vector3 PurpleHighPosition;
	Vector3 GreenStart;
	Vector3 GreenHighPosition;

	public int NumAboveMapClouds = 50;
	public int NumAnywhereClouds = 150;
	public int NumStaticClouds = 100;
	public float PurpleHeight = 4;
	public float GreenHeight = 6;
	public Transform cameraPosition;

	float LevelStartedTime;
	public GameObject CloudHolder;
	public Transform BeginCubeSpawn;
	public Transform HomeCubeSpawn;
	public Transform BasementCubeSpawn;
	public Transform BasementCubeSpawn2;
	public Transform BasementCubeSpawn3;
	public PlatformController PurplePlatform;
	public PlatformController GreenPlatform;
	public GameObject player;
	Stages currentStage = Stages.StartBox;
	enum Stages {
		StartBox,
		Falling
	}
	/// <summary>
	/// This is the player height below which the start box ends; a rock hit also puts the player
	/// back at this height.
	/// </summary>
	float stage2Start = -30;
	bool pauseClouds;
	float togglePauseTime;
	public float minPauseCloudTime = 3;
	public float maxPauseCloudTime = 8;
	public float minCloudTime = 1;
	public float maxCloudTime = 4;

	void Start () {
		//level start
		PurpleStart = PurplePlatform.gameObject.transform.position;
		GreenStart = GreenPlatform.gameObject.transform.position;
		// Each high position sits PurpleHeight or GreenHeight above the platform's start, e.g.
		// start y 2 and height 4 give y 6. Both platforms are sent there inactive until Update
		// links them.
		PurpleHighPosition = PurpleStart + Vector3.up * PurpleHeight;
		GreenHighPosition = GreenStart + Vector3.up * GreenHeight;
		PurplePlatform.MoveTo(PurpleHighPosition);
		GreenPlatform.MoveTo(GreenHighPosition);
		PurplePlatform.Active = false;
		GreenPlatform.Active = false;

		SpawnStartingCubes();
		SpawnWoodenClouds();
		LevelStartedTime = Time.time;
	}

	void SpawnWoodenClouds(){
		GameObject WC;
		for (int i = 0;i<NumAnywhereClouds;i++){
			WC = Instantiate(Resources.Load("WoodenCloudAnywhere")) as GameObject;
			if (CloudHolder){
				WC.transform.parent = CloudHolder.transform;
			}
		}
		for (int i = 0;i<NumAboveMapClouds;i++){
			WC = Instantiate(Resources.Load("WoodenCloudAboveMap")) as GameObject;
			if (CloudHolder){
				WC.transform.parent = CloudHolder.transform;
			}
		}
		for (int i = 0;i<NumStaticClouds;i++){
			WC = Instantiate(Resources.Load("WoodenCloudStatic")) as GameObject;
			if (CloudHolder){
				WC.transform.parent = CloudHolder.transform;
			}
		}
	}
	void SpawnStartingCubes(){

		int numStartCubes;

		//spawn basements
		if (BasementCubeSpawn){
			// Integer Random.Range excludes its maximum, so this gives 4 or 5 cubes, each within 2
			// units of the spawn point; the third basement gets 12 to 19.
			numStartCubes = Random.Range(4,6);
			for (int i = 0;i<numStartCubes;i++){
				
				CubeController.AddCube(BasementCubeSpawn.position + Random.insideUnitSphere*2);
			}
		}
		if (BasementCubeSpawn2){
			numStartCubes = Random.Range(4,6);
			for (int i = 0;i<numStartCubes;i++){
				
				CubeController.AddCube(BasementCubeSpawn2.position + Random.insideUnitSphere*2);
			}
		}
		if (BasementCubeSpawn3){
			numStartCubes = Random.Range(12,20);
			for (int i = 0;i<numStartCubes;i++){
				
				CubeController.AddCube(BasementCubeSpawn3.position + Random.insideUnitSphere*2);
			}
		}
		if (HomeCubeSpawn){
			numStartCubes = Random.Range(4,6);
			for (int i = 0;i<numStartCubes;i++){
				
				CubeController.AddCube(HomeCubeSpawn.position + Random.insideUnitSphere*2);
			}
		}
	}

	/// <summary>
	/// Returns ChoiceB when Thing equals ChoiceA under Unity's approximate Vector3 equality.
	/// Otherwise it returns ChoiceA, even when Thing matches neither.
	/// </summary>
	public Vector3 Swap(Vector3 Thing, Vector3 ChoiceA, Vector3 ChoiceB){
		if (Thing == ChoiceA){
			return ChoiceB;
		}
		else{
			return ChoiceA;
		}
	}

	public GameObject windEffectPrefab;
	GameObject windEffect;
	bool MusicStarted;
	// Update is called once per frame
	void Update () {
		if (currentStage == Stages.StartBox){
			if (!MusicStarted && Time.time - LevelStartedTime > 4){
				AudioController.PlayMusic("Music",cameraPosition, 0.4f, 0, 0);
				MusicStarted = true;
			}
			// The platforms unlock each other: each is active only while the other is triggered,
			// and it is first sent Return() if it was idle.
			if (GreenPlatform.Triggered){
				if (PurplePlatform.Idle){
					PurplePlatform.Return();
				}
				PurplePlatform.Active = true;
			}
			else{
				PurplePlatform.Active = false;
			}
			if (PurplePlatform.Triggered){
				if (GreenPlatform.Idle){
					GreenPlatform.Return();
				}
				GreenPlatform.Active = true;
			}
			else{
				GreenPlatform.Active = false;
			}
			// WindNoise makes each change run once per transition. Inside either sensor, the wind
			// category pauses and background sound is muted. Outside both, they resume, and the
			// first time the wind clip is also started.
			if (WindSensor.GetTriggerState || WindSensor2.GetTriggerState){
				//Wind
				if (WindNoise){
					WindNoise = false;
					AudioController.PauseCategory("Wind",1);
					AudioController.SetCategoryVolume("Background Sounds",0);
				}
			}
			else{
				if (!WindNoise){
					WindNoise = true;
					if (NotPlayingYet){
						AudioController.Play("Wind",cameraPosition, 0.8f, 0, 0);
						NotPlayingYet = false;
					}
					AudioController.UnpauseCategory("Wind",1);
					AudioController.SetCategoryVolume("Background Sounds",1);
				}
			}

			if (player.transform.position.y < stage2Start){
				StageFallingStart();
			}
		}
		else if (currentStage == Stages.Falling){
			if (windEffect){

				windEffect.transform.position = player.transform.position + Vector3.down * WindEffectDistance;
			}
			// Clouds alternate between paused and spawning windows, 3 to 8 s and 1 to 4 s with the
			// default ranges.
			if (Time.time > togglePauseTime){
				pauseClouds = !pauseClouds;
				if (pauseClouds){
					togglePauseTime = Time.time + Random.Range(minPauseCloudTime,maxPauseCloudTime);
				}
				else{
					togglePauseTime = Time.time + Random.Range(minCloudTime,maxCloudTime);
				}
			}
			if (restoreFallingLevelTime>0 && restoreFallingLevelTime < Time.time){
				//hit and restore.
				restoreFallingLevelTime = 0;
				// 1.5 s after a rock hit, the falling stage is rebuilt with Restart set, which
				// also clears the old clouds.
				StageFallingStart();
			}
			if (PlayerHit){
				AudioController.Play("pop",player.transform);
				GameObject PlayerExplodes = Instantiate(Resources.Load("PlayerExplosion"),player.transform.position,Quaternion.identity) as GameObject;
				Destroy(PlayerExplodes,2);
				MouseOrbit Orbit = cameraPosition.gameObject.GetComponent<MouseOrbit>();
				// Pointing SetPosition at the camera's own transform freezes it in place until
				// StageFallingStart switches back to FallAbove.
				Orbit.CameraMode = MouseOrbit.CameraModes.SetPosition;
				Orbit.FollowPlayer = false;
				Orbit.SetPosition = Orbit.gameObject.transform;
				restoreFallingLevelTime = Time.time + 1.5f;
				//camera controller.
				Restart = true;
				Vector3 Pposition = player.transform.position;
				Pposition.y = stage2Start;
				player.transform.position = Pposition;
				PlayerHit = false;
			}
			// Integer Random.Range(1,3) yields 1 or 2, so about half of all frames try to add a
			// cloud.
			if (Random.Range(1,3)<2){
				AddCloud();
			}
			if (FallStartTime>0 && FallStartTime < Time.time){
				FallStartTime = 0;
				// Once the start delay passes, 2 to 4 rocks appear within 150 units horizontally;
				// FallStartTime 0 then marks the burst as done.
				int numRocks = Random.Range(2,5);
				for (int i = 0;i<numRocks;i++){
					AddRock(150);
				}
				RockAddTime = Time.time + 3.5f;
			}
			// AddRock moves RockAddTime 0.05 to 0.1 s ahead, so rocks arrive three at a time at
			// that pace until RockFadeTime before the end.
			if (FallStartTime == 0 && Time.time < (FallingStart+FallingTime - RockFadeTime) && Time.time > RockAddTime){
				AddRock(400);
				AddRock(400);
				AddRock(400);
			}

			// Pushing the toggle 1000 s ahead keeps the flip above from unpausing clouds during
			// the final CloudFadeTime.
			if (FallStartTime == 0 && Time.time > (FallingStart+FallingTime - CloudFadeTime)){
				//pause all clouds from tethering.
				togglePauseTime = Time.time + 1000;
				pauseClouds = true;
			}
			if (FallStartTime== 0 &&  Time.time > (FallingStart+FallingTime)){
				Application.LoadLevel("02-Landing");
			}
		}
	}
	/// <summary>
	/// Spawns a falling cloud at its prefab's x and z, RelativeElevation below the player, at 1.5
	/// times its prefab scale. It does nothing while clouds are paused.
	/// </summary>
	void AddCloud(float RelativeElevation = 800){
		if (!pauseClouds){
			GameObject c = Instantiate(Resources.Load("WoodenCloudFalling")) as GameObject;
			Vector3 position = c.transform.position;
			position.y = player.transform.position.y-RelativeElevation;
			c.transform.position = position;
			Vector3 scale = c.transform.localScale;
			scale*=1.5f;
			c.transform.localScale = scale;
		}
	}
	void AddRock(float Range = 400){
		float randomX = Random.Range(-Range,Range);
		float randomZ = Random.Range(-Range,Range);
		RockController.AddRock(player.transform.position + new Vector3(randomX,-800,randomZ));
		RockAddTime = Time.time + Random.Range(0.05f,0.1f);
	}
	/// <summary>
	/// Enters or restarts the falling stage. It sets the camera to FallAbove with a snap, gives the
	/// player arcade controls and destroys the start-box objects. It then prepares clouds
	/// (destroying all first on a restart), clears rocks and resets the schedule.
	/// </summary>
	void StageFallingStart(){
		MouseOrbit Orbit = cameraPosition.gameObject.GetComponent<MouseOrbit>();
		Orbit.CameraMode = MouseOrbit.CameraModes.FallAbove;
		Orbit.CameraFollow();
		player.GetComponent<PlayerController>().controlType = PlayerController.ControlType.Arcade;
		SlideUpAndDown.DestroyAll ();
		CubeController.DestroyAll ();
		SeeSaw.DestroyAll ();
		if (Restart) {
			WoodenClouds.DestroyAllClouds();
		}
		PrepareCloudsForFalling.MakeCloudsReady (Restart);
		pauseClouds = false;
		togglePauseTime = Time.time + Random.Range(minCloudTime,maxCloudTime);
		RockController.DestroyAllRocks();
		currentStage = Stages.Falling;
		FallingTime = 93;
		FallStartTime = 0;
		FallingStart = Time.time;
		float STARTPOSSIBLE = 13.5f;
		FallStartTime = Time.time + STARTPOSSIBLE;
		RockAddTime = FallStartTime + 3.5f;
		float SoundTime = 49.5f;
		RockFadeTime = 16;
		CloudFadeTime = 8;
		// From call time t, FallStartTime is t+13.5 and RockAddTime is t+17, so FallingTime = 16 +
		// 49.5 + 17 = 82.5 s. Rocks stop at t+66.5, clouds pause from t+74.5 and the landing scene
		// loads after t+82.5.
		FallingTime = RockFadeTime + SoundTime + RockAddTime - Time.time;

		AudioController.SetCategoryVolume("Background Sounds",1.4f);
		AudioController.PlayMusic("FallingMusic",cameraPosition, 0.4f, STARTPOSSIBLE, 0);
		if (!windEffect){
			windEffect = Instantiate(windEffectPrefab,player.transform.position+Vector3.down*WindEffectDistance,Quaternion.Euler(90,0,0)) as GameObject;
		}
	}
	/// <summary>
	/// PlayerHit is set through PlayerHitRocks and shared by all instances; Update clears it only
	/// in the falling stage.
	/// </summary>
	static bool PlayerHit = false;
	public static void PlayerHitRocks(){
		PlayerHit = true;
	}

	public DetectPlayer WindSensor;
	public DetectPlayer WindSensor2;
	bool WindNoise;
	float RockAddTime;
	float FallStartTime;

	bool Restart;
	float FallingStart;
	float CloudFadeTime;
	bool NotPlayingYet = true;

	public float WindEffectDistance = 20;
	float RockFadeTime = 8;
	float FallingTime = 70;

	float restoreFallingLevelTime;
}
