using UnityEngine;

public class TestPitch : MonoBehaviour {

	public float StartTime;
	public int Note = -36;

	// Update is called once per frame
	void Update () {
	
		if(StartTime<Time.time){
			Note++;
			// Counts up one note per second from Note, starting when Time.time passes StartTime.
			audio.pitch = GameController.NoteToPitch(Note);
			audio.Play();
			StartTime = 1+Time.time;
		}
	}
}
