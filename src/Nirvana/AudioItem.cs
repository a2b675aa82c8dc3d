using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// An audio asset: the clip to play.
    /// </summary>
    [CreateAssetMenu(fileName = "AudioItem", menuName = "Nirvana/Audio Item")]
    public sealed class AudioItem : ScriptableObject
    {
        [Tooltip("The clip to play.")]
        [SerializeField]
        private AudioClip clip;

        public AudioClip Clip
        {
            get { return this.clip; }
        }
    }
}
