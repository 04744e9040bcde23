/*
 * Resets an object's Floats component to its out-of-water state (no upforce, air drag, zero water
 * elevation) when it enters this trigger.
 */
using UnityEngine;

public class NotUnderwater : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        Floats iAmUnderwater = other.gameObject.GetComponent<Floats>();
        if(iAmUnderwater){

            //set underwater to false.
            iAmUnderwater.Upforce = 0;
            iAmUnderwater.Underwater = false;
            other.gameObject.rigidbody.drag = iAmUnderwater.airDrag;
	   		iAmUnderwater.WaterElevation = 0.0f;
        }

    }


}
