/*
 * Turns the player to stone once the player has stayed in this trigger longer than TriggerTime.
 */
using UnityEngine;

public class TurnPlayerStone : MonoBehaviour {
	
	public float TriggerTime;		
	private float TriggerStartTime;
	public float EffectTime = 10;
	
	void OnTriggerEnter(Collider other) {	
		if (other.gameObject.tag=="Player"){
			TriggerStartTime = Time.time;
		} 
		
	}	
	
	
	
	void OnTriggerStay(Collider other) {							
		// A start time of 0 means the player is not inside. After the delay, SetMode is called
		// again on every stay event.
		if (other.gameObject.tag=="Player" && TriggerStartTime>0 && (TriggerStartTime+TriggerTime) < Time.time) {
			GameObject player = GameObject.FindWithTag("Player");
			PlayerController pc = player.GetComponent<PlayerController>();
			if(pc) {	
				pc.SetMode(PlayerController.PlayerModes.Stone,EffectTime);
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag=="Player") {
			TriggerStartTime = 0;
		}
	}
	
}
