// Stand-in for the Unity engine (not Unity's code): sound, particles and looks are recorded only;
// nothing is heard or drawn.
namespace UnityEngine
{
    public class AudioSource : Component
    {
        public float volume = 1;
        public float pitch = 1;
        bool playing, paused;
        double startsAt;

        /// <summary>True once a started sound's delay has passed, unless it is paused or stopped.</summary>
        public bool isPlaying => playing && !paused && Time.now >= startsAt - 1e-9;
        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            playing = true;
            paused = false;
            startsAt = Time.now + delay;
        }

        public void Stop() => playing = false;
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        internal override void Cloned() => material = new Material { color = material.color };
    }
}
