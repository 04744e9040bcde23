/*
 * Replaces this object with two copies of piece when a Player-tagged body in Stone mode hits it
 * hard enough, then destroys the original.
 */
using UnityEngine;

public class StoneBreaks : MonoBehaviour {
	public GameObject piece;
	
	void OnCollisionEnter(Collision collision) {
		Debug.Log("collision with plank");
		if(collision.collider.gameObject.tag=="Player"){
			// Weaker hits only log their speed and leave the object intact.
			if(collision.relativeVelocity.magnitude > 1f){
	      			PlayerController pc = collision.collider.gameObject.GetComponent<PlayerController>();	        	
				if(pc.playerMode == PlayerController.PlayerModes.Stone){
					GameObject pieceInst = Instantiate(piece, gameObject.transform.position,gameObject.transform.rotation) as GameObject;
					Vector3 pos = pieceInst.transform.position;
					// The two copies sit half their z scale either side of the centre along world
					// z; with scale z 2 they land at -1 and +1.
					pos.z -= (pieceInst.transform.localScale.z/2);
					pieceInst.transform.position = pos;
		
					pieceInst = Instantiate(piece, gameObject.transform.position,gameObject.transform.rotation) as GameObject;
					pos = pieceInst.transform.position;
					pos.z += (pieceInst.transform.localScale.z/2);
					pieceInst.transform.position = pos;		
			
					Destroy(gameObject);
				}
			} else {
				Debug.Log("Collision too weak."+collision.relativeVelocity.magnitude);
			}
		}
	}
}
