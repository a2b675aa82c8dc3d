/*
 * Plays an ambience sound while the object is active: Start or OnEnable starts one player through
 * AudioManager, and OnDisable or OnDestroy stops and drops it, so re-enabling starts it afresh.
 */
using UnityEngine;

namespace Nirvana
{
    public class AmbienceAudio : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The ambiance SFX.")]
        private AudioItem ambienceSFX;

        private IAudioPlayer audioPlayer;

        // Use this for initialization
        void Start()
        {
            // The null check on audioPlayer keeps it to one player when OnEnable has already
            // started it before Start runs.
            if(ambienceSFX!=null && audioPlayer == null)
            {
                audioPlayer = AudioManager.Play(ambienceSFX);
            }
        }

        void OnEnable()
        {
            if (ambienceSFX != null && audioPlayer == null)
            {
                audioPlayer = AudioManager.Play(ambienceSFX);
            }
        }

        void OnDisable()
        {
            if (audioPlayer != null)
            {
                audioPlayer.Stop();
                audioPlayer = null;
            }
        }

        void OnDestroy()
        {
            if (audioPlayer != null)
            {
                audioPlayer.Stop();
                audioPlayer = null;
            }
        }
    }
}
