/*
 * Wraps scene loading by build index and quitting the application for callers.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {
	
	public LoadLevel(){
	}

	public void Start () {
	
	}

	public void LoadScene(int level)
	{
		Application.LoadLevel(level);
	}

	public void EndGame()
	{
		Application.Quit();
	}
}
