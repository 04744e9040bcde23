/*
 * Drifts an object in a straight line toward a target transform while spinning it. On arrival,
 * when looping is enabled, it jumps back to the start point and can pick a new random spin axis.
 */
using UnityEngine;

public class MoveAcrossSky : MonoBehaviour {

		public Transform moveFromPoint;
		public Transform moveToPoint;
		public float speed;
		public float rotateSpeed;
		public bool loop = true;

		public Vector3 rotateAxis = new Vector3(0,0,0);
		public bool randomAxis = true;

		public bool randomizeOnLoop = true;

		void Start () {

				RandomizeParameters();
		}

		void RandomizeParameters(){

				if(randomAxis){
						rotateAxis = Random.onUnitSphere;
				}

		}

		void Update () {

				// The spin is rotateSpeed degrees per frame, not scaled by Time.deltaTime, so the
				// spin rate changes with the frame rate.
				transform.Rotate(rotateAxis, rotateSpeed);

				transform.position = Vector3.MoveTowards(transform.position, moveToPoint.position, Time.deltaTime * speed);

				//check position
				if(Vector3.Magnitude( transform.position - moveToPoint.position  ) < 0.1f  && loop == true){

						transform.position = moveFromPoint.position;		

						if(randomizeOnLoop == true){
								RandomizeParameters();
						}

				}

		}
}
