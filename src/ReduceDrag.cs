using UnityEngine;

/// <summary>
/// A current zone: while the player is inside, angular drag is zero, brake assist is off, and
/// FlowDirection is applied as a force every physics step.
/// </summary>
public class ReduceDrag : MonoBehaviour
{
    private float AngularDrag;

    public Vector3 FlowDirection = new Vector3(0, 0, 0);

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Values are saved on enter and restored on exit. Each zone holds one saved copy, so
            // this covers one player at a time.
            AngularDrag = other.gameObject.rigidbody.angularDrag;
            other.gameObject.rigidbody.angularDrag = 0f;

		  //turn off the breaking assist if we're using automatic break assist.
		  PlayerController player = other.gameObject.GetComponent<PlayerController>();

		  if(player){
				abs = player.AutomaticBreakAssist;
				player.AutomaticBreakAssist = false;
		  }
        }

    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.rigidbody.AddForce(FlowDirection);
        }
    }

    private bool abs = false;

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.rigidbody.angularDrag = AngularDrag;
            AngularDrag = 0;

		  //turn on breaking assist if we left and we we need to go back.
		  PlayerController player = other.gameObject.GetComponent<PlayerController>();

		  if(player){
				player.AutomaticBreakAssist = abs;
				abs = false;
		  }

        }
    }
}
