/*
 * Starts menu music and fills the scene with cloud prefabs loaded from Resources. The clouds are
 * parented under CloudHolder when one is assigned, and WoodenClouds.killCloudsByElev is then
 * turned off.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

	public float NumAnywhereClouds = 150;
	public float NumStaticClouds = 150;
	public Transform CloudHolder;
	public Transform cameraPosition;

	void Start () {
		AudioController.PlayMusic("LandingMusic",cameraPosition, 0.6f, 0, 0);

		GameObject WC;
		// With a float limit each half loop runs ceil(NumAnywhereClouds/2) times, so 151 gives 76
		// (i = 0..75).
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
		WoodenClouds.killCloudsByElev = false;
	}

	void AttachTo(Transform parent, Transform Child){
		if (parent){
			Child.parent = parent;
		}
	}
}
