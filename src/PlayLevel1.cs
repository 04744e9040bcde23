using UnityEngine;

// This is generally attached to buttons that are on the start menu. 
// This script tells the game what to do when the user clicks "play game" -- 
// it takes us directly to the gameplay.

public class PlayLevel1 : MonoBehaviour
{
		public PlayLevel1 ()
		{

		}

		public void LoadScene (int level)
		{
				// level is a build-settings scene index, and loading it replaces the current
				// scene.
				Application.LoadLevel (level);
		}
}
