/*
 * Checks that AmbienceAudio plays its configured clip only while the component is enabled and its
 * object exists, by counting playing AudioSources in the whole scene. An ambience without a
 * configured item must play nothing.
 */
using System.Linq;
using Nirvana;
using UnityEngine;
using Xunit;

namespace Nirvana.Tests
{
    public class AudioTests
    {
        public AudioTests()
        {
            Host.LoadScene();
        }

        /// <summary>
        /// Counts every playing source in the scene, so the test does not depend on where the
        /// component keeps its source.
        /// </summary>
        private static int PlayingSources()
        {
            return Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying);
        }

        [Fact]
        public void AmbiencePlaysWhileEnabledAndStopsWhenDisabledOrDestroyed()
        {
            AudioItem item = ScriptableObject.CreateInstance<AudioItem>();
            Host.Set(item, "clip", new AudioClip { name = "wind" });
            GameObject forest = new GameObject("Forest");
            // Inactive while the clip item is assigned, so activation sees a configured component.
            forest.SetActive(false);
            AmbienceAudio ambience = forest.AddComponent<AmbienceAudio>();
            Host.Set(ambience, "ambienceSFX", item);

            forest.SetActive(true);
            Host.RunFrame(0.1f);
            Assert.Equal(1, PlayingSources());
            ambience.enabled = false;
            Assert.Equal(0, PlayingSources());
            ambience.enabled = true;
            Assert.Equal(1, PlayingSources());
            Object.Destroy(forest);
            Assert.Equal(0, PlayingSources());

            // No ambience item is set here, so nothing may start playing.
            new GameObject("Silent").AddComponent<AmbienceAudio>();
            Host.RunFrame(0.1f);
            Assert.Equal(0, PlayingSources());
        }
    }
}
