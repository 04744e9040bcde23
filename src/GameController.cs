using UnityEngine;

/// <summary>
/// Rules shared by the scripts.
/// </summary>
public static class GameController {
	public enum CollisionSide {
		Top, Bottom, Left, Right, Front, Back
	}

	/// <summary>
	/// The receiver's side that was touched, from the largest axis of the contact normal, which
	/// points from the other toward the receiver: the other above gives a normal pointing down, Top.
	/// </summary>
	public static CollisionSide SideofCollision(Collision collision){
		Vector3 normal = collision.contacts[0].normal;
		if (Mathf.Abs(normal.y) >= Mathf.Abs(normal.x) && Mathf.Abs(normal.y) >= Mathf.Abs(normal.z)){
			return normal.y < 0 ? CollisionSide.Top : CollisionSide.Bottom;
		}
		if (Mathf.Abs(normal.x) >= Mathf.Abs(normal.z)){
			return normal.x > 0 ? CollisionSide.Left : CollisionSide.Right;
		}
		return normal.z < 0 ? CollisionSide.Front : CollisionSide.Back;
	}

	/// <summary>
	/// Pitch of a note counted in semitones from the clip's own: 12 is an octave up, 2.
	/// </summary>
	public static float NoteToPitch(int note){
		return Mathf.Pow(2, note / 12f);
	}
}
