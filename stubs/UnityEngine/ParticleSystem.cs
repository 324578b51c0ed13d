// Stand-in for the Unity engine (UnityEngine): ParticleSystem, which records whether it plays (no particle is drawn).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
