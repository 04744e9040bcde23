/*
 * Player-tagged colliders entering this trigger get lockStone set to stoneOn, plus Normal mode
 * when force is set.
 */
using UnityEngine;

public class LockPlayerStone : MonoBehaviour {
	public bool stoneOn;
	public bool force;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player"){
			PlayerController player = other.GetComponent<PlayerController>();
			player.lockStone = stoneOn;
			if (force){
				player.SetMode(PlayerController.PlayerModes.Normal);
			}
		}
	}
}
