using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// Plays audio items, each on an audio source of its own on a hidden, persistent object.
    /// </summary>
    public static class AudioManager
    {
        private static GameObject root;

        public static IAudioPlayer Play(AudioItem item)
        {
            if (root == null)
            {
                root = new GameObject("AudioManager");
                root.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(root);
            }

            AudioSource source = root.AddComponent<AudioSource>();
            source.clip = item.Clip;
            source.Play();
            return new AudioPlayer(source);
        }

        /// <summary>
        /// Stopping stops the source and removes it.
        /// </summary>
        private sealed class AudioPlayer : IAudioPlayer
        {
            private AudioSource source;

            public AudioPlayer(AudioSource source)
            {
                this.source = source;
            }

            public void Stop()
            {
                if (this.source != null)
                {
                    this.source.Stop();
                    Object.Destroy(this.source);
                    this.source = null;
                }
            }
        }
    }
}
