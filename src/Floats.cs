using UnityEngine;

/// <summary>
/// Buoyancy: inside a trigger tagged Water the body is pushed up by Upforce every physics step and
/// takes waterDrag. NotUnderwater undoes it on the way out.
/// </summary>
public class Floats : MonoBehaviour {
	public float Density = 1;
	public float Upforce;
	public bool Underwater;
	public float WaterElevation;
	public float airDrag;
	public float waterDrag = 1;

	void Start () {
		airDrag = rigidbody.drag;
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "Water"){
			Underwater = true;
			WaterElevation = other.transform.position.y;
			rigidbody.drag = waterDrag;
			Upforce = Density;
		}
	}

	void FixedUpdate () {
		if (Underwater){
			rigidbody.AddForce(Vector3.up * Upforce);
		}
	}
}
