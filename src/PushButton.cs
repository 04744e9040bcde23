/*
 * Animates a button pressed in when the player touches it. Start computes the pressed-in position,
 * a dimmed color and a stopping distance. After a press, Update eases the button in and dims it
 * once, and then stops working for good.
 */
using UnityEngine;

public class PushButton : MonoBehaviour
{

    public Vector3 PushDirection = new Vector3(0,0,0.15f);
    public float pushSpeed = 5;
    public float DimFactor = 5;

    public bool Pushed
    {
        get
        {
            return pushed;
        }
    }

    private Vector3 InPosition;
    private bool pushed;

    private Color DimmedColor;
    private bool TurnOff, DimmedYet;

    private float OffDistance;


	// Use this for initialization
	void Start ()
	{
        // PushDirection is in world space, added to the starting position.
        InPosition = gameObject.transform.position + PushDirection;
        // The color is divided by DimFactor, so 5 leaves a fifth of each channel.
        DimmedColor = gameObject.renderer.material.color / DimFactor;
        // With the default PushDirection of 0.15, this stop distance is 0.15 / 20 = 0.0075.
        OffDistance = PushDirection.magnitude / 20;

	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (!TurnOff)
	    {
	        if (pushed && Vector3.Distance(gameObject.transform.position, InPosition) > OffDistance)
	        {
	            // Lerp with a fraction of pushSpeed * deltaTime covers a share of the remaining
	            // gap each frame, so the button slows as it nears InPosition.
	            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, InPosition,
	                                                         pushSpeed * Time.deltaTime);
	            DimButton();
	        }
	        else if (pushed)
	        {
	            DimButton();
	            // Once TurnOff is set, Update does nothing, even if pushed again.
	            TurnOff = true;
	        }
	    }
	}

    void DimButton()
    {
        if (!DimmedYet)
        {
            gameObject.renderer.material.color = DimmedColor;
            DimmedYet = true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
	   if(collision.collider.gameObject.tag == "Player"){
	   Debug.Log("Button Pushed");
            pushed = true;
	   }
    }
}
