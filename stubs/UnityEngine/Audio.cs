// Stand-in of the Unity engine (not the engine itself): audio clips and sources. No sound is
// made; a source only knows whether it is playing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public void Play() { this.isPlaying = this.clip != null; }

        public void Stop() { this.isPlaying = false; }
    }
}
