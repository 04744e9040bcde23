/*
 * Passes this object's collision enter and exit events on to a PlatformController.
 */
using UnityEngine;

public class TriggerParentPlatform : MonoBehaviour {
	public PlatformController TriggerPlatform;

	// Use this for initialization
	void Start () {
		// An assigned TriggerPlatform takes priority; otherwise the parent's PlatformController is
		// used when there is a parent.
		if(!TriggerPlatform && gameObject.transform.parent)
			TriggerPlatform = gameObject.transform.parent.gameObject.GetComponent<PlatformController>();
		if(!TriggerPlatform)
			Debug.Log("TriggerParentPlatform needs a parent or a reference to a target GameObject containing a PlatformController script.");
		
	}
	void OnCollisionEnter(Collision collision) {
		TriggerPlatform.AddCollision(collision);
	}
	void OnCollisionExit(Collision collision) {
		TriggerPlatform.RemoveCollision(collision);
	}
}
