/*
 * Drives a DiagnosticsSystem the way a user would, through Host's simulated key presses, clicks on
 * labels, mouse releases and touches, with frames run in between. It then reads the drawn texts in
 * order from Host.Transcript. Private panels and settings are reached through Host.Get and
 * Host.Set, and each test reopens the bench with the F1 key that NewSystem configures.
 */
using System;
using System.Linq;
using Diagnostics;
using Nirvana;
using UnityEngine;
using Xunit;

namespace Nirvana.Tests
{
    public class DiagnosticsTests : IDisposable
    {
        public DiagnosticsTests()
        {
            Host.LoadScene();
        }

        /// <summary>
        /// xUnit calls this after every test because the class is IDisposable; the hotspot test
        /// also calls it itself to start over with a new system.
        /// </summary>
        public void Dispose()
        {
            // The system makes itself persistent, so a scene load would keep it.
            foreach (DiagnosticsSystem system in UnityEngine.Object.FindObjectsOfType<DiagnosticsSystem>())
                UnityEngine.Object.Destroy(system.gameObject);
        }

        private static DiagnosticsSystem NewSystem()
        {
            DiagnosticsSystem system = new GameObject("Diagnostics").AddComponent<DiagnosticsSystem>();
            // The hotspot is a private member object, so its keys and screen regions are changed
            // in place.
            object hotspot = Host.Get(system, "hotspot");
            Host.Set(hotspot, "hotKeys", new[] { KeyCode.F1 });
            // One region in the top-left corner, a tenth of the larger screen side.
            Host.Set(hotspot, "hotSpots", new[] { new Rect(0f, 0f, 0.1f, 0.1f) });
            return system;
        }

        /// <summary>
        /// Treats the bench as open when its title is among the texts in the transcript.
        /// </summary>
        private static bool BenchShown()
        {
            return Host.Transcript.Contains("Diagnostics Bench");
        }

        /// <summary>
        /// F1 opens the bench, then the page's tab is clicked by its label, with one frame after
        /// each step so the input is handled.
        /// </summary>
        private static void OpenPage(string title)
        {
            Host.PressKey(KeyCode.F1);
            Host.RunFrame(0.02f);
            Host.Click(title);
            Host.RunFrame(0.02f);
        }

        [Fact]
        public void HotKeyOpensTheBenchWithItsPages()
        {
            NewSystem();
            Host.RunFrame(0.02f);
            Assert.False(BenchShown());

            Host.PressKey(KeyCode.F1);
            Host.RunFrame(0.02f);

            // Drawn order: the title, the close icon, then the four page tabs.
            Assert.Equal(new[] { "Diagnostics Bench", "[image]", "Generic", "FPS", "Memory", "Log" }, Host.Transcript.Take(6));
            Assert.Contains("System: ", Host.Transcript);
            Assert.Contains(Host.Transcript, text => text.StartsWith("CPU: "));
            Assert.Contains("Application version: 1.0", Host.Transcript);
        }

        [Fact]
        public void CloseIconHidesTheBench()
        {
            NewSystem();
            Host.PressKey(KeyCode.F1);
            Host.RunFrame(0.02f);

            Host.Click("[image]");
            Host.RunFrame(0.02f);
            // Two frames pass, so the click is handled and a frame is drawn afterwards before the
            // check.
            Host.RunFrame(0.02f);

            Assert.False(BenchShown());
        }

        [Fact]
        public void HotSpotOpensTheBenchOnThreeQuickClicksOrTapsOnly()
        {
            // Input positions start at the bottom-left, so y = 710 lies in the top-left region.
            Vector2 topLeft = new Vector2(10f, Screen.height - 10f);
            NewSystem();
            for (int i = 0; i < 3; i++)
            {
                Host.ReleaseMouse(topLeft);
                // Releases 0.6 seconds apart are too slow to count as one triple click, so the
                // bench stays closed.
                Host.RunFrame(0.6f);
            }
            Assert.False(BenchShown());
            for (int i = 0; i < 3; i++)
            {
                Host.ReleaseMouse(topLeft);
                // The same three releases 0.1 seconds apart do open it.
                Host.RunFrame(0.1f);
            }
            Assert.True(BenchShown());

            // Destroys the first system, so the touch check below starts from a closed bench.
            Dispose();
            NewSystem();
            for (int i = 0; i < 3; i++)
            {
                Host.Touch(topLeft, TouchPhase.Ended);
                Host.RunFrame(0.1f);
            }
            Assert.True(BenchShown());
        }

        [Fact]
        public void FpsPageAndDockedTextShowTheSampledRateAndTheWindowKeepsItsLength()
        {
            DiagnosticsSystem system = NewSystem();
            object fps = Host.Get(system, "fpsProfiler");
            for (int i = 0; i < 16; i++)
                Host.RunFrame(0.0625f);
            OpenPage("FPS");
            // The bench's close icon is the first image; the dock ribbon's entries follow in anchor order.
            Host.Click("[image]", 1 + (int)DiagnosticsDockAnchor.TopRight);
            Host.RunFrame(0.02f);
            Host.RunFrame(0.02f);

            Assert.Equal(DiagnosticsDockAnchor.TopRight, Host.Get(fps, "dockAnchor"));
            Assert.Contains(Host.Transcript, text => text.Contains("<b>FPS: 16 [62.5ms] </b>"));
            Assert.Contains(Host.Transcript, text => text.StartsWith("<color=#FF4747FF><b>FPS: 16 [62.5ms]</b>"));
            // Having only a few samples does not shrink the window length.
            Assert.Equal(60, Host.Get(fps, "sampleWindowLength"));
        }

        [Fact]
        public void FpsWindowGivesMinimumMaximumAndAverage()
        {
            FpsPanel panel = new FpsPanel();
            Host.Set(panel, "dockFPSMillisecond", false);
            panel.ResetSamples();
            for (int i = 0; i < 16; i++)
            {
                Host.RunFrame(0.0625f);
                // Samples are pushed by hand after each frame, because this panel is not owned by
                // a running system.
                panel.UpdateSamples();
            }
            for (int i = 0; i < 8; i++)
            {
                Host.RunFrame(0.125f);
                panel.UpdateSamples();
            }

            string text = panel.BuildDockText();
            // The "<" after each number pins its end, so for example "FPS: 8" cannot match "FPS:
            // 80".
            Assert.Contains("FPS: 8<", text);
            // 16 frames at 0.0625 s and 8 at 0.125 s are 24 frames in 2 seconds, so 12 on average;
            // the plain mean of the 24 per-frame rates would be about 13.3. MIN and MAX are the 8
            // and 16 FPS stretches, and FPS is the latest rate, 8.
            Assert.Contains("AVG: 12<", text);
            Assert.Contains("MIN: 8<", text);
            Assert.Contains("MAX: 16<", text);
        }

        [Fact]
        public void DockedTextIsRebuiltOnlyAfterThePanelChanged()
        {
            DiagnosticsSystem system = NewSystem();
            SystemPanel generic = (SystemPanel)Host.Get(system, "generic");
            // Docking the generic panel makes its text appear in the transcript on every frame.
            Host.Set(generic, "dockAnchor", DiagnosticsDockAnchor.BottomLeft);
            int width = Host.ScreenWidth;
            try
            {
                Host.RunFrame(0.02f);
                Assert.Contains(Host.Transcript, text => text.Contains("Window: " + width + "x"));
                Assert.False(generic.IsDirty());

                Host.ScreenWidth = 1024;
                Host.RunFrame(0.02f);
                // After the resize the old width is still shown: the docked text is cached while
                // the panel is not dirty.
                Assert.Contains(Host.Transcript, text => text.Contains("Window: " + width + "x"));

                generic.SetIsDirty(true);
                Host.RunFrame(0.02f);
                Assert.Contains(Host.Transcript, text => text.Contains("Window: 1024x"));
            }
            finally
            {
                // The screen width is shared by all tests, so it is restored even when an assert
                // fails.
                Host.ScreenWidth = width;
            }
        }

        [Fact]
        public void LogPageFiltersByTextAndSeverityAndKeepsTheMemoryLimit()
        {
            DiagnosticsSystem system = NewSystem();
            // With a limit of 3, the first of the four logs below has to be evicted.
            Host.Set(Host.Get(system, "log"), "memoryLimit", 3);
            Debug.Log("dropped first");
            Debug.Log("alpha one");
            Debug.LogWarning("beta two");
            Debug.LogError("alpha three");
            OpenPage("Log");
            Assert.Contains("Total 3 logs", Host.Transcript);
            Assert.DoesNotContain(Host.Transcript, text => text.EndsWith("dropped first"));

            // Upper case still matches both "alpha" lines, so the text filter ignores case.
            Host.Type("ALPHA");
            Host.RunFrame(0.02f);
            Assert.Contains("Find 2 matching logs", Host.Transcript);
            Assert.DoesNotContain(Host.Transcript, text => text.EndsWith("beta two"));

            // Clicking the Error severity hides error entries, leaving only the plain "alpha one"
            // log.
            Host.Click("Error");
            Host.RunFrame(0.02f);
            Assert.Contains("Find 1 matching logs", Host.Transcript);
            Assert.Contains(Host.Transcript, text => text.EndsWith("| alpha one"));
        }

        [Fact]
        public void LoggedErrorMarksTheHotspotUntilTheBenchIsOpen()
        {
            DiagnosticsSystem system = NewSystem();
            LogPanel log = (LogPanel)Host.Get(system, "log");
            Debug.LogWarning("only a warning");
            // A warning alone does not set the error flag.
            Assert.False(log.GetErrorLogged());

            Debug.LogError("broken");
            Host.RunFrame(0.02f);
            Assert.True(log.GetErrorLogged());

            Host.PressKey(KeyCode.F1);
            Host.RunFrame(0.02f);
            // Opening the bench clears the flag again.
            Assert.False(log.GetErrorLogged());
        }

        [Fact]
        public void AssetBundleInfoIsCachedOnlyWithNothingUncachedOrDownloading()
        {
            // Only cached bundles, with the other lists unset, count as cached; a downloading or
            // an uncached list makes it false, and a null list counts as empty.
            AssetBundleInfo info = new AssetBundleInfo { CachedBundles = new[] { "ui" } };
            Assert.True(info.IsCached);
            info.DownloadingBundles = new[] { "maps" };
            Assert.False(info.IsCached);
            info.DownloadingBundles = null;
            info.UnCachedBundles = new[] { "maps" };
            Assert.False(info.IsCached);
        }
    }
}
