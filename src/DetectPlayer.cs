using UnityEngine;

/// <summary>
/// A sensor trigger: GetTriggerState is true while a collider tagged Player is inside.
/// </summary>
public class DetectPlayer : MonoBehaviour {
	bool triggerState;

	public bool GetTriggerState{
		get{
			return triggerState;
		}
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "Player"){
			triggerState = true;
		}
	}

	void OnTriggerExit(Collider other){
		if (other.tag == "Player"){
			triggerState = false;
		}
	}
}
