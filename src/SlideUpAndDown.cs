/*
 * Moves an object down by Height from its start point and back up again in an endless cycle,
 * pausing at each end for a time drawn once in Start. Update runs only while sensor is unset or
 * reports its trigger active. While the shared flag that DestroyAll raises is set, each instance
 * passing that check destroys itself.
 */
using System;
using UnityEngine;

public class SlideUpAndDown : MonoBehaviour {
	
	public DetectPlayer sensor;
	
	public float MinTime = 1;
	public float MaxTime = 8;
	
	public float Speed = 5;
	public float Height = 5;

	[NonSerialized] private float CycleTime;
	[NonSerialized] private float NextTime;

	[NonSerialized] private Vector3 TopPosition;
	[NonSerialized] private Vector3 BottomPosition;
	
	[NonSerialized] private Directions direction;
	private enum Directions {
		Up,Down
	}

	public bool RandomColor = true;
	// Use this for initialization
	void Start () {
		TopPosition = gameObject.transform.position;
		BottomPosition = gameObject.transform.position;
		BottomPosition.y -= Height;
		
		CycleTime = UnityEngine.Random.Range(MinTime,MaxTime);
		
		direction = Directions.Down;
		NextTime = Time.time;

		if(RandomColor){
		}
	}

	static private bool euthinasia = false;
	static private float euthinasiaTimer;
	static public void DestroyAll(){
		euthinasia = true;
		euthinasiaTimer = Time.time+0.1f;
	}
	
	// Update is called once per frame
	void Update () {
		if(!sensor || sensor.GetTriggerState){
			if(euthinasiaTimer>0 && euthinasiaTimer<Time.time){
				euthinasiaTimer = 0;
				euthinasia = false;
			}
			if(euthinasia)
				Destroy(gameObject);
			
			if(NextTime<Time.time){
				switch(direction){
				case Directions.Up:
					// Each frame Lerp covers the fraction Speed*deltaTime of the remaining gap, so
					// motion eases out. With Speed 5 and deltaTime 0.02, a 5 unit gap shrinks to
					// 4.5, then 4.05, and so on until it is within 0.1.
					if(Vector3.Distance(gameObject.transform.position,TopPosition)>0.1f)
						gameObject.transform.position = Vector3.Lerp(gameObject.transform.position,TopPosition,Speed*Time.deltaTime);
					else{
						direction = Directions.Down;
						// The pause at the top is half the pause at the bottom: with CycleTime 4
						// it waits 2 seconds up and 4 seconds down.
						NextTime = Time.time + CycleTime/2;
					}
					break;
				case Directions.Down:
					if(Vector3.Distance(gameObject.transform.position,BottomPosition)>0.1f)
						gameObject.transform.position = Vector3.Lerp(gameObject.transform.position,BottomPosition,Speed*Time.deltaTime);
					else{
						direction = Directions.Up;
						NextTime = Time.time + CycleTime;
					}
					break;
				}
			}
		}
	}	
}
