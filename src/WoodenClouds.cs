/*
 * Drifts a cloud along a wind heading and keeps it inside configured bounds. Start can size and
 * place the cloud at random, picks a speed and gets a heading from CalculateDirection. Update
 * turns the cloud toward that heading, moves it, re-rolls the heading on a timer and calls
 * CheckRanges. CheckRanges hands each crossed side to NewRangeSpot, which returns the corrected
 * coordinate and rewrites the matching component of the shared direction vector by reference.
 * Static flags let a single call remove every cloud at once.
 */
using System;
using UnityEngine;

public class WoodenClouds : MonoBehaviour {
	/// <summary>
	/// With randomWindDirection set, a zero vector makes CalculateDirection pick a fresh random
	/// heading; any other value serves as the base heading.
	/// </summary>
	public Vector3 WindDirection = new Vector3(0,0,0);
	public float minSpeed =0;
	public float maxSpeed = 2;
	private float speed;
	
	public bool randomWindDirection = true;
	public bool changingWindDirection = true;
	/// <summary>
	/// Limits on climb relative to horizontal length: 0.18 keeps the heading within about 10
	/// degrees of level.
	/// </summary>
	public float minYAngle = -0.18f;
	public float maxYAngle = 0.18f;

	public float changeWindFrequencyMin = 30;
	public float changeWindFrequencyMax = 75;
	private float changeWindFrequency;
	/// <summary>
	/// Starts far in the past so the first re-roll happens on the first moving Update: with
	/// changeWindFrequency 40, -100 + 40 = -60 is already behind Time.time.
	/// </summary>
	private float TimeLastWindChanged = -100;

	private Vector3 direction;
	public Vector3 minRange = new Vector3(-500,-80,-600);
	public Vector3 maxRange = new Vector3(500,80,600);
	public float altYMin = 0;
	/// <summary>
	/// Half-widths in x and z of a box below altYMin that clouds in the Anywhere set are kept out
	/// of; the zero defaults shrink the box to the line x = 0, z = 0.
	/// </summary>
	public Vector2 altEdges = new Vector2(0,0);
	
	public bool RandomSize;
	public float minLength = 5;
	public float maxLength = 25;
	public float minSize = 0.5f;
	public float maxSize = 8;
	private float length;
	private float width;
	private float height;
	
	public bool RandomPosition;
	public enum CloudSets {
		AboveMap,Anywhere,Falling
	}
	public enum BoundaryTypes {
		WrapAround, InvisibleWall, ChangeDirection, Bounce, Destroy
	}
	
	public CloudSets cloudType = CloudSets.Anywhere;
	public BoundaryTypes XMin = BoundaryTypes.InvisibleWall;
	public BoundaryTypes XMax = BoundaryTypes.InvisibleWall;
	public BoundaryTypes YMin = BoundaryTypes.InvisibleWall;
	public BoundaryTypes YMax = BoundaryTypes.InvisibleWall;
	public BoundaryTypes ZMin = BoundaryTypes.InvisibleWall;
	public BoundaryTypes ZMax = BoundaryTypes.InvisibleWall;

	public bool lengthIsLongest;
	private GameObject player;
	public bool Static;
	public float KillCloudElevation = 400;

	/// <summary>
	/// Shared by every cloud. DestroyAllClouds raises the flag, and the first Update that sees its
	/// 0.1 second timer expired lowers it again.
	/// </summary>
	static private bool euthinasia = false;
	static private float euthinasiaTimer;
	static public bool killCloudsByElev = false;
	/// <summary>
	/// Set by Start to 0.1 seconds ahead. A cloud started at or after a DestroyAllClouds call can
	/// only pass this time once the flag has already been lowered, so it survives.
	/// </summary>
	private float Immortal = 0;

	// Use this for initialization
	void Start () {
		player = GameObject.FindWithTag("Player");
		
		speed = UnityEngine.Random.Range(minSpeed,maxSpeed);
		direction = CalculateDirection();
		gameObject.transform.rotation = Quaternion.LookRotation(direction);
		
		changeWindFrequency = UnityEngine.Random.Range(changeWindFrequencyMin,changeWindFrequencyMax);
		
		if(RandomSize){
			width = UnityEngine.Random.Range(minSize,maxSize);
			height = UnityEngine.Random.Range(minSize,maxSize);
			length = UnityEngine.Random.Range(minLength,maxLength);
			// The swaps put the largest value in length: width 6, height 7, length 5 become width
			// 5, length 6, then height 6, length 7.
			if(lengthIsLongest){
				if(width>length){
					float temp = length;
					length = width;
					width = temp;
				}
				if(height>length){
					float temp = length;
					length = height;
					height = temp;
				}
			}
			// Length goes on z, the axis LookRotation aims along the heading, so the cloud
			// stretches in its direction of travel.
			Vector3 scale = new Vector3(width,height,length);
			gameObject.transform.localScale =  scale;
		} else {
			width = gameObject.transform.localScale.x;
			height = gameObject.transform.localScale.y;
			length = gameObject.transform.localScale.z;
		}
		
		float initialX = 0;
		float initialY = 0;
		float initialZ = 0;
		
		if(RandomPosition){
			switch(cloudType){
			case CloudSets.Anywhere:
				// Redraws while the point lies in the box under altYMin bounded by ±altEdges in x
				// and z, so no cloud starts inside it.
				do {
					initialX = UnityEngine.Random.Range(minRange.x,maxRange.x);
					initialY = UnityEngine.Random.Range(minRange.y,maxRange.y);
					initialZ = UnityEngine.Random.Range(minRange.z,maxRange.z);
				} while(!(initialY>altYMin) && !(initialX>altEdges.x) && !(initialX<-1*altEdges.x)
					&& !(initialZ>altEdges.y) && !(initialZ<-1*altEdges.y));
				break;
				
			case CloudSets.Falling:
				// Falling bounds are offsets from the player's current position rather than fixed
				// coordinates.
				initialX = UnityEngine.Random.Range(player.transform.position.x+minRange.x,player.transform.position.x+maxRange.x);
				initialY = UnityEngine.Random.Range(player.transform.position.y+minRange.y,player.transform.position.y+maxRange.y);
				initialZ = UnityEngine.Random.Range(player.transform.position.z+minRange.z,player.transform.position.z+maxRange.z);
				
				// The integer Range gives 1 to 10, so 7 draws in 10 freeze the cloud.
				if(UnityEngine.Random.Range(1,11)<8)
					Static = true;
				
				// Only a draw of 1 out of 1 to 12 passes, giving a one in twelve chance of scaling
				// the cloud by 1 to 8.
				if(UnityEngine.Random.Range(1,13)<2){
					Vector3 cloudscale = gameObject.transform.localScale;
					cloudscale *= UnityEngine.Random.Range(1f,8f);
					gameObject.transform.localScale = cloudscale;
				}
				break;
			}

			Vector3 cloudPosition = new Vector3(initialX, initialY, initialZ);
			gameObject.transform.localPosition = cloudPosition;
		}
		Immortal = Time.time + 0.1f;
	}
	
	/// <summary>
	/// Chooses the heading from the random and fixed wind settings; Update moves by the result
	/// unnormalized, so its length also scales the speed.
	/// </summary>
	Vector3 CalculateDirection(){
		if(randomWindDirection){
			if(WindDirection.magnitude == 0){
				Vector3 dir = UnityEngine.Random.insideUnitSphere;
				float horiz = Mathf.Sqrt(dir.x*dir.x+dir.z*dir.z);
				// Clamps climb against horizontal length: from (0.3, 0.5, 0.4) the horizontal
				// length is 0.5, so y is held to ±0.09 before normalizing.
				dir.y = Mathf.Clamp(dir.y,minYAngle*horiz,maxYAngle*horiz);
				return Vector3.Normalize(dir);
			}
			else
				return WindDirection + UnityEngine.Random.insideUnitSphere*0.1f;
		}
		else
			return WindDirection;
	}
	
	static public void DestroyAllClouds(){
		euthinasia = true;
		euthinasiaTimer = Time.time+0.1f;
	}
	// Update is called once per frame
	void Update () {
		if(euthinasiaTimer>0 && euthinasiaTimer<Time.time){
			euthinasiaTimer = 0;
			euthinasia = false;
		}
		// Immortal spares clouds started during the kill window.
		if(euthinasia && Time.time>Immortal)
			Destroy(gameObject);
		
		// Destroys the cloud once it rises more than KillCloudElevation above the player.
		if(killCloudsByElev){
			if(gameObject.transform.position.y>(player.transform.position.y+KillCloudElevation)){
				Destroy(gameObject);
			}
		}
		
		// Static clouds never move, turn or get their bounds checked.
		if(!Static){
			// Rotation eases only while more than 2 degrees off the heading.
			if(Quaternion.Angle( gameObject.transform.rotation, Quaternion.LookRotation(direction) ) > 2){
				gameObject.transform.rotation = Quaternion.Lerp(
					gameObject.transform.rotation,
					Quaternion.LookRotation(direction),Time.deltaTime*speed);
			}
			
			gameObject.transform.position += direction*Time.deltaTime*speed;
			
			if(changingWindDirection && Time.time>TimeLastWindChanged+changeWindFrequency){
				direction = CalculateDirection();
				TimeLastWindChanged = Time.time;
			}
			
			CheckRanges();
			
		}
	}
	
	/// <summary>
	/// Returns the coordinate to use for one axis after it crosses bound, and may change that
	/// axis's velocity in place. otherbound is the opposite edge, used only for wrapping.
	/// </summary>
	float NewRangeSpot(BoundaryTypes btype, float current, float bound, float otherbound, ref float velocity){
		switch(btype){
		case BoundaryTypes.Bounce:
			velocity = -velocity;
			return bound;
			
		case BoundaryTypes.ChangeDirection:
			// Picks a random speed of 0 to 1 away from the crossed side; a velocity of exactly 0
			// is treated as positive and turned negative.
			if(velocity<0)
				velocity = UnityEngine.Random.Range(0,1.0f);
			else
				velocity = UnityEngine.Random.Range(-1.0f,0);

			return bound;
		case BoundaryTypes.Destroy:
			// Destruction is delayed 0.1 seconds; meanwhile the cloud is held at the edge.
			Destroy(gameObject,0.1f);
			return bound;
		case BoundaryTypes.InvisibleWall:
			return bound;
		case BoundaryTypes.WrapAround:
			// Jumps to the opposite edge with the velocity unchanged.
			return otherbound;
		// No declared BoundaryTypes value reaches this branch.
		default:
			return current;
		}
	}
	
	/// <summary>
	/// Checks each side of the box in turn, writing corrected local positions. The Anywhere set
	/// uses fixed bounds plus the altYMin box; the Falling set uses bounds centred on the player.
	/// </summary>
	void CheckRanges(){
		if(cloudType == CloudSets.Anywhere){
			if(gameObject.transform.localPosition.x < minRange.x) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.x = NewRangeSpot(XMin, gameObject.transform.localPosition.x, minRange.x, maxRange.x, ref direction.x);
				gameObject.transform.localPosition = pos;
			}
			
			if(gameObject.transform.localPosition.x > maxRange.x) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.x = NewRangeSpot(XMax, gameObject.transform.localPosition.x, maxRange.x, minRange.x, ref direction.x);
				gameObject.transform.localPosition = pos;
			}
			
			if(gameObject.transform.localPosition.y > maxRange.y) {
				Vector3 pos = gameObject.transform.localPosition;
				// Wrapping from the top lands at altYMin instead of minRange.y: with the defaults,
				// passing y 80 reappears at y 0.
				pos.y = NewRangeSpot(YMax, gameObject.transform.localPosition.y, maxRange.y, altYMin, ref direction.y);
				gameObject.transform.localPosition = pos;
			}
			
			if(gameObject.transform.localPosition.y < minRange.y) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.y = NewRangeSpot(YMin, gameObject.transform.localPosition.y, minRange.y, maxRange.y, ref direction.y);
				gameObject.transform.localPosition = pos;
			}
			
			if(gameObject.transform.localPosition.z < minRange.z) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.z = NewRangeSpot(ZMin, gameObject.transform.localPosition.z, minRange.z, maxRange.z, ref direction.z);
				gameObject.transform.localPosition = pos;
			}
			if(gameObject.transform.localPosition.z > maxRange.z) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.z = NewRangeSpot(ZMax, gameObject.transform.localPosition.z, maxRange.z, minRange.z, ref direction.z);
				gameObject.transform.localPosition = pos;
			}
			
			if(gameObject.transform.localPosition.y < altYMin){
				if(gameObject.transform.localPosition.x < altEdges.x && gameObject.transform.localPosition.x >-1*altEdges.x){
					if(gameObject.transform.localPosition.z < altEdges.y && gameObject.transform.localPosition.z >-1*altEdges.y){
						// A dip of under 1 unit below altYMin only flips the vertical heading. A
						// deeper one reverses the whole heading and steps the cloud by it until it
						// leaves the box.
						if((altYMin-gameObject.transform.localPosition.y)<1){
							direction.y = -direction.y;
						} else {
							direction = -direction;
							while(!(gameObject.transform.localPosition.y > altYMin) &&
								!(gameObject.transform.localPosition.x > altEdges.x) &&
								!(gameObject.transform.localPosition.x < -1*altEdges.x) &&
								!(gameObject.transform.localPosition.z > altEdges.y) &&
								!(gameObject.transform.localPosition.z < -1*altEdges.y) ){
								
								gameObject.transform.position += direction;
							}
						}
					}
				}
			}
		} else if(cloudType == CloudSets.Falling) {
			// Destroy(this) removes only this component, so the cloud stays in the scene but no
			// longer moves.
			if(gameObject.transform.localPosition.y > player.transform.position.y+KillCloudElevation) {
				Destroy(this);
			}
			
			// Bounds are recomputed from the player every frame. With the player at x 100 and x
			// ranges of ±500, x runs from -400 to 600.
			if(gameObject.transform.localPosition.y < player.transform.position.y+minRange.y) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.y = NewRangeSpot(YMin, gameObject.transform.localPosition.y, player.transform.position.y+minRange.y, player.transform.position.y+maxRange.y, ref direction.y);
				gameObject.transform.localPosition = pos;
			}
			
			if(gameObject.transform.localPosition.x < player.transform.position.x+minRange.x) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.x = NewRangeSpot(XMin, gameObject.transform.localPosition.x, player.transform.position.x+minRange.x, player.transform.position.x+maxRange.x, ref direction.x);
				gameObject.transform.localPosition = pos;
			}
			if(gameObject.transform.localPosition.x > player.transform.position.x+maxRange.x) {
				Vector3 pos = gameObject.transform.localPosition;
				// With WrapAround, a cloud passing x 600 in that example reappears at -400.
				pos.x = NewRangeSpot(XMax, gameObject.transform.localPosition.x, player.transform.position.x+maxRange.x, player.transform.position.x+minRange.x, ref direction.x);
				gameObject.transform.localPosition = pos;
			}
			
			if(gameObject.transform.localPosition.z < player.transform.position.z+minRange.z){
				Vector3 pos = gameObject.transform.localPosition;
				pos.z = NewRangeSpot(ZMin, gameObject.transform.localPosition.z, player.transform.position.z+minRange.z, player.transform.position.z+maxRange.z, ref direction.z);
				gameObject.transform.localPosition = pos;
			}
			if(gameObject.transform.localPosition.z > player.transform.position.z+maxRange.z) {
				Vector3 pos = gameObject.transform.localPosition;
				pos.z = NewRangeSpot(ZMax, gameObject.transform.localPosition.z, player.transform.position.z+maxRange.z, player.transform.position.z+minRange.z, ref direction.z);
				gameObject.transform.localPosition = pos;
			}
		}
	}
}
