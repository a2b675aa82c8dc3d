/*
 * Measures frame rate over fixed real-time intervals and shows it two ways: as a compact rich-text
 * line docked to a screen anchor, and as a bench page with a bar chart and settings. Each call to
 * UpdateSamples counts one frame. When the interval ends, it turns the counted frames into one FPS
 * sample, pushes that into a bounded queue, recomputes average, minimum and maximum over the queue
 * and raises the dirty flag. BuildDockText and DrawProfileChart read those fields.
 * GetFPSColorString colours each figure against thresholds that the page's sliders can change at
 * run time.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Nirvana;
using UnityEngine;
using UnityEngine.UI;

namespace Diagnostics
{
    [Serializable]
    internal sealed class FpsPanel : IUpdatableFeature, IBenchPage
    {
        /// <summary>
        /// Each colour is an eight-digit hex string placed after '#' in a rich-text color tag;
        /// GetFPSColorString picks one of the three.
        /// </summary>
        private const string NormalColor = "47FF6EFF";
        private const string WarningColor = "FFAD1CFF";
        private const string CriticalColor = "FF4747FF";

        [Header("Dock Display Configuration")]
        [SerializeField] [Tooltip("The dock anchor.")] [EnumLabel] private DiagnosticsDockAnchor dockAnchor;

        [Header("FPS Statistics Configuration")]
        [SerializeField] [Tooltip("Sample FPS interval in seconds.")] [Range(0.1f, 10f)] private float sampleInterval = 1f;
        [SerializeField] [Tooltip("The sample window length.")] [Range(10, 200)] private int sampleWindowLength = 60;
        /// <summary>
        /// Thresholds are compared with strict greater-than, so a rate exactly equal to this value
        /// already counts as warning.
        /// </summary>
        [SerializeField] [Tooltip("If FPS will drop below this value, the fps will mark as warning.")] private int warningFPSValue = 50;
        [SerializeField] [Tooltip("If FPS will be equal or less this value, the fps will mark as critical.")] private int criticalFPSValue = 20;
        [SerializeField] [Tooltip("The font size of simple panel.")] private int dockFontSize = 12;
        [SerializeField] [Tooltip("Whether dock the fps millisecond value to the anchor.")] private bool dockFPSMillisecond = true;
        [SerializeField] [Tooltip("Whether dock the fps average value to the anchor.")] private bool dockFPSAverage = true;
        [SerializeField] [Tooltip("Whether dock the fps min max value to the anchor.")] private bool dockFPSMinMax = true;

        private int frameRate;
        private int frameRateAverage;
        private int frameRateMinimum;
        private int frameRateMaximum;
        private float frameRateTiming;
        /// <summary>
        /// Real seconds and frames accumulated since the last sample; their ratio becomes the next
        /// sample, while frameRateTiming counts down from sampleInterval to decide when.
        /// </summary>
        private float frameRateDeltaTime;
        private int frameRateFrames;

        /// <summary>
        /// Holds recent samples, oldest first; it feeds the average, minimum, maximum and the
        /// chart.
        /// </summary>
        private readonly Queue<int> frameRateSampleWindow = new Queue<int>();

        /// <summary>
        /// Starts true, so IsDirty reports a change before the first sample arrives.
        /// </summary>
        private bool dirty = true;

        /// <summary>
        /// StringBuilder buffer for control FPS simple panel string concatenating.
        /// </summary>
        private readonly StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Obtains the dock anchor.
        /// </summary>
        /// <returns>The dock anchor.</returns>
        public DiagnosticsDockAnchor GetDockAnchor()
        {
            return dockAnchor;
        }

        /// <summary>
        /// Gets whether the docking content has changed.
        /// </summary>
        /// <returns><c>true</c>, if the docking content has changed, <c>false</c> otherwise.</returns>
        public bool IsDirty()
        {
            // Nothing in this class clears the flag, so the caller is expected to reset it after
            // rebuilding the docked text.
            return dirty;
        }

        /// <summary>
        /// Sets whether the docking content has changed.
        /// </summary>
        public void SetIsDirty(bool dirty)
        {
            this.dirty = dirty;
        }

        /// <summary>
        /// Gets the page title.
        /// </summary>
        /// <returns>The page title.</returns>
        public string GetTitle()
        {
            return "FPS";
        }

        /// <summary>
        /// Gets the docking content.
        /// </summary>
        /// <returns>The docking content.</returns>
        public string BuildDockText()
        {
            sb.Remove(0, sb.Length);
            sb.Append("<size=");
            sb.Append(dockFontSize);
            sb.Append("><color=#");
            sb.Append(GetFPSColorString(frameRate));
            sb.Append("><b>FPS: ");
            sb.Concat(frameRate);

            if (dockFPSMillisecond)
            {
                sb.Append(" [");
                // Example: 50 FPS gives 20 ms; while frameRate is still 0, the float division
                // yields infinity rather than throwing.
                sb.Concat(1000f / frameRate); //it is s to ms(1000 / fps)
                sb.Append("ms] ");
            }
            sb.Append("</b></color>");

            if (dockFPSAverage)
            {
                sb.Append("<color=#");
                sb.Append(GetFPSColorString(frameRateAverage));
                sb.Append("><b>AVG: ");
                sb.Concat(frameRateAverage);
                sb.Append("</b></color>\n");
            }

            if (dockFPSMinMax)
            {
                sb.Append("<color=#");
                sb.Append(GetFPSColorString(frameRateMinimum));
                sb.Append("><b>MIN: ");
                sb.Concat(frameRateMinimum);
                sb.Append("</b></color> <color=#");

                sb.Append(GetFPSColorString(frameRateMaximum));
                sb.Append("><b>MAX: ");
                sb.Concat(frameRateMaximum);
                sb.Append("</b></color>\n");
            }

            sb.Append("</size>");

            return sb.ToString();
        }

        /// <summary>
        /// Draws the module panel contents.
        /// </summary>
        /// <remarks>All OnGUI calls must in a MonoBehaviour.OnGUI message cycle.</remarks>
        public void DrawPanel()
        {
            GUILayout.Label("Profile Chart: ");
            GUILayout.BeginVertical(GUI.skin.textArea);
            {
                DrawProfileChart();
            }
            GUILayout.EndVertical();

            GUILayout.Label("Statistics: ");
            GUILayout.BeginVertical(GUI.skin.textArea);
            {
                DrawSamplerStatistics();
            }
            GUILayout.EndVertical();

            GUILayout.Label("Docker: ");
            GUILayout.BeginVertical(GUI.skin.textArea);
            {
                DrawDockerController();
            }
            GUILayout.EndVertical();
        }

        /// <summary>
        /// Resets the frame rate samples.
        /// </summary>
        internal void ResetSamples()
        {
            frameRate = 0;
            frameRateAverage = 0;

            // Minimum and maximum start at opposite extremes so the first value compared replaces
            // both; timing restarts at a full interval.
            frameRateMinimum = int.MaxValue;
            frameRateMaximum = int.MinValue;
            frameRateTiming = sampleInterval;
            frameRateDeltaTime = 0f;
            frameRateFrames = 0;

            frameRateSampleWindow.Clear();
        }

        /// <summary>
        /// Updates the frame rate samples every frame.
        /// </summary>
        internal void UpdateSamples()
        {
            // Unscaled time keeps the measurement independent of Time.timeScale, so setting it to
            // zero does not stop sampling.
            frameRateTiming -= Time.unscaledDeltaTime;
            frameRateDeltaTime += Time.unscaledDeltaTime;
            ++frameRateFrames;

            // Example with sampleInterval 1: after 61 frames totalling 1.02 s, the cast gives
            // (int)(61 / 1.02) = 59, because the conversion truncates. Any overshoot below zero is
            // discarded, since the countdown restarts at a full interval.
            if (frameRateTiming <= 0f)
            {
                frameRate = (Int32)(frameRateFrames / frameRateDeltaTime);
                frameRateTiming = sampleInterval;
                frameRateDeltaTime = 0f;
                frameRateFrames = 0;

                // Once the queue has grown past sampleWindowLength, the oldest sample is dropped,
                // so with an unchanged length the queue settles at exactly that many entries.
                frameRateSampleWindow.Enqueue(frameRate);
                if (frameRateSampleWindow.Count > sampleWindowLength)
                {
                    frameRateSampleWindow.Dequeue();
                }

                // Calculate minimum, maximum, and average FPS over a series of update intervals.
                Int32 sum = 0;
                // Minimum and maximum are rebuilt from the whole window each time, because
                // dropping the oldest sample may remove the current extreme.
                frameRateMinimum = Int32.MaxValue;
                frameRateMaximum = Int32.MinValue;

                foreach (Int32 rate in frameRateSampleWindow)
                {
                    sum += rate;

                    if (rate < frameRateMinimum)
                        frameRateMinimum = rate;

                    if (rate > frameRateMaximum)
                        frameRateMaximum = rate;
                }

                // Count is at least one here because a sample was just enqueued; integer division
                // truncates, e.g. samples 60 and 59 average to 119 / 2 = 59.
                frameRateAverage = sum / frameRateSampleWindow.Count;

                // Raised only when a new sample exists, so sampling flags the dock for a rebuild
                // once per interval rather than every frame.
                SetIsDirty(true);
            }
        }

        private void DrawProfileChart()
        {
            // GUI.color is global immediate-mode state, so it is saved here and restored after the
            // bars to keep later controls uncoloured.
            Color oldColor = GUI.color;
            GUILayout.BeginHorizontal();

            foreach (int sample in frameRateSampleWindow)
            {
                if (sample > warningFPSValue)
                {
                    GUI.color = Color.green;
                }
                else if (sample > criticalFPSValue)
                {
                    GUI.color = Color.yellow;
                }
                else
                {
                    GUI.color = Color.red;
                }

                // Heights are scaled to the window maximum, so the tallest sample fills the
                // column; e.g. maximum 60 and sample 30 give a bar of 50.
                GuiWidgets.DrawVerticalBar((100f * sample) / frameRateMaximum, 100f);
            }

            // Empty slots are drawn as zero-height bars, so the chart keeps sampleWindowLength
            // columns while the window fills.
            for (int i = frameRateSampleWindow.Count; i < sampleWindowLength; ++i)
            {
                GuiWidgets.DrawVerticalBar(0f, 100f);
            }

            GUILayout.EndHorizontal();
            GUI.color = oldColor;

            // Shows the same figures as the dock text, but includes milliseconds, average and
            // min/max regardless of the dock toggles.
            string content = string.Format("<color=#{0}><b>FPS: {1} [{2}ms]</b></color> <color=#{3}><b>AVG: {4}</b></color> <color=#{5}><b>MIN: {6}</b></color> <color=#{7}><b>MAX: {8}</b></color>",
                                           GetFPSColorString(frameRate),
                                           frameRate,
                                           (1000f / frameRate),
                                           GetFPSColorString(frameRateAverage),
                                           frameRateAverage,
                                           GetFPSColorString(frameRateMinimum),
                                           frameRateMinimum,
                                           GetFPSColorString(frameRateMaximum),
                                           frameRateMaximum);
            GUILayout.Label(content);
        }

        private void DrawSamplerStatistics()
        {
            // These sliders write the fields directly and do not raise the dirty flag; new
            // thresholds reach the dock colours when the next sample sets it. A new sampleInterval
            // takes effect when the countdown next restarts.
            this.sampleInterval = GuiWidgets.DrawSlider(sampleInterval, "Sample Interval: ", 0.1f, 10f);
            // The slider takes the field's own range of 10 to 200.
            this.sampleWindowLength = (int)GuiWidgets.DrawSlider(sampleWindowLength, "Samples Window Length: ", 10f, 200f);
            this.warningFPSValue = (int)GuiWidgets.DrawSlider(warningFPSValue, "FPS Warning Value: ", 0f, 100f);
            this.criticalFPSValue = (int)GuiWidgets.DrawSlider(criticalFPSValue, "FPS Critical Value: ", 0f, 100f);
        }

        private void DrawDockerController()
        {
            DiagnosticsDockAnchor anchor = GuiWidgets.DrawDockerRibbon(this.dockAnchor, "Dock Anchor: ");
            // Each control raises dirty only when its value actually changed, so merely drawing
            // the page does not force a dock rebuild.
            if (dockAnchor != anchor)
            {
                dirty = true;
                dockAnchor = anchor;
            }

            // The float slider result is truncated back to an int, keeping the font size between 5
            // and 25; e.g. 12.7 becomes 12.
            int fontSize = (Int32)GuiWidgets.DrawSlider(dockFontSize, "Dock Font Size", 5f, 25f);
            if (dockFontSize != fontSize)
            {
                dirty = true;
                dockFontSize = fontSize;
            }

            Boolean enableFPSAverage = GuiWidgets.DrawBoolToggle(dockFPSAverage, "Dock FPS Average");
            if (dockFPSAverage != enableFPSAverage)
            {
                dirty = true;
                dockFPSAverage = enableFPSAverage;
            }

            Boolean enableFPSMinMax = GuiWidgets.DrawBoolToggle(dockFPSMinMax, "Dock FPS Min Max");
            if (dockFPSMinMax != enableFPSMinMax)
            {
                dirty = true;
                dockFPSMinMax = enableFPSMinMax;
            }
        }

        /// <summary>
        /// Example with warning 50 and critical 20: 51 is normal, 50 and 21 are warning, and 20 or
        /// below is critical.
        /// </summary>
        private String GetFPSColorString(Int32 fps)
        {
            return fps > warningFPSValue
                  ? NormalColor
                  : (fps > criticalFPSValue ? WarningColor : CriticalColor);
        }
    }
}
