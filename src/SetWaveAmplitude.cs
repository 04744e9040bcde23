using UnityEngine;

/// <summary>
/// Only stores WaveAmplitude (default 0.5) as an inspector field and has no behavior of its own.
/// </summary>
public class SetWaveAmplitude : MonoBehaviour {
		public float WaveAmplitude = 0.5f;
		// Use this for initialization
		void Start () {

		}
}
