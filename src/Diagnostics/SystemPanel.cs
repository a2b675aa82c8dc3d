/*
 * Gathers device and application facts from Unity's SystemInfo, Screen and Application classes and
 * presents them two ways. The first is a rich-text dock string whose sections are switched by the
 * dock toggles. The second is a bench page that lists the facts regardless of those toggles and
 * also edits the hot-spot and error tip switches. Values are read each time BuildDockText or
 * DrawPanel runs, not cached. The dirty flag is raised only by dock setting changes, so live
 * values such as window size reach the dock text only on its next build.
 */
using System;
using System.Text;

using Nirvana;
using UnityEngine;

namespace Diagnostics
{
    [Serializable]
    internal sealed class SystemPanel : IUpdatableFeature, IBenchPage
    {
        [Header("Dock Display Configuration")]
        [SerializeField] [Tooltip("The dock anchor.")] [EnumLabel] private DiagnosticsDockAnchor dockAnchor;

        [Header("Generic Configuration")]
        [SerializeField] [Tooltip("Whether to tip the hot spot region.")] private Boolean hotspotTips = true;
        [SerializeField] [Tooltip("Whether to tip when error happened.")] private Boolean errorTips = true;
        [SerializeField] [Tooltip("The dock font size.")] private int dockFontSize = 12;
        [SerializeField] [Tooltip("Whether dock the device CPU information to the anchor.")] private Boolean dockDeviceCPU = true;
        [SerializeField] [Tooltip("Whether dock the device GPU information to the anchor.")] private Boolean dockDeviceGPU = true;
        [SerializeField] [Tooltip("Whether dock the device memory information to the anchor.")] private Boolean dockDeviceMemory = true;
        [SerializeField] [Tooltip("Whether dock the device screen information to the anchor.")] private Boolean dockDeviceScreen = true;

        /// <summary>
        /// Starts true, so IsDirty reports a change before any setting has been edited.
        /// </summary>
        private Boolean dirty = true;

        /// <summary>
        /// StringBuilder buffer for control device information simple panel string concatenating.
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
        public Boolean IsDirty()
        {
            // Within this class, only SetIsDirty and the dock controls change the flag; it is
            // never cleared here.
            return dirty;
        }

        /// <summary>
        /// Sets whether the docking content has changed.
        /// </summary>
        public void SetIsDirty(Boolean dirty)
        {
            this.dirty = dirty;
        }

        /// <summary>
        /// Gets the page title.
        /// </summary>
        /// <returns>The page title.</returns>
        public string GetTitle()
        {
            return "Generic";
        }

        /// <summary>
        /// Whether to tip the hot spot region.
        /// </summary>
        internal Boolean GetHotspotTips()
        {
            // Changing this setting does not touch the dirty flag, because it is not part of the
            // dock text.
            return hotspotTips;
        }

        /// <summary>
        /// Whether to tip when error happened.
        /// </summary>
        internal Boolean GetErrorTips()
        {
            return errorTips;
        }

        /// <summary>
        /// Gets the docking context.
        /// </summary>
        /// <returns>The docking context.</returns>
        public string BuildDockText()
        {
            // The builder is cleared and reused; every enabled section is nested inside one size
            // tag, and each line ends in a newline.
            sb.Remove(0, sb.Length);
            sb.Append("<size=");
            sb.Append(dockFontSize);
            // This ends the opening size tag; its matching close is appended after all sections.
            sb.Append('>');

            if (dockDeviceCPU)
            {
                sb.Append("CPU: ");
                sb.Append(SystemInfo.processorType);
                sb.Append(" [");
                sb.Append(SystemInfo.processorCount);
                sb.Append("] cores\n");
            }

            if (dockDeviceGPU)
            {
                sb.Append("GPU: ");
                sb.Append(SystemInfo.graphicsDeviceName);
                sb.Append(", API: ");
                sb.Append(SystemInfo.graphicsDeviceVersion);
                sb.Append("\nGPU SM: ");
                // The raw shader level is turned into dotted text, e.g. 50 becomes "5.0".
                sb.Append(GetGPUShaderLevelString(SystemInfo.graphicsShaderLevel));
                sb.Append('\n');
            }

            if (dockDeviceMemory)
            {
                sb.Append("RAM: ");
                // Both sizes are whole megabytes as reported by SystemInfo, appended without
                // conversion.
                sb.Append(SystemInfo.systemMemorySize);
                sb.Append("MB, VRAM: ");
                sb.Append(SystemInfo.graphicsMemorySize);
                sb.Append(" MB\n");
            }

            if (dockDeviceScreen)
            {
                // currentResolution describes the display mode, while Screen.width and height give
                // the game window, so the two pairs can differ, for example in a windowed player.
                Resolution screen = Screen.currentResolution;
                sb.Append("Screen: ");
                sb.Append(screen.width);
                sb.Append('x');
                sb.Append(screen.height);
                sb.Append('@');
                sb.Append(screen.refreshRate);
                sb.Append("Hz, Window: ");
                sb.Append(Screen.width);
                sb.Append('x');
                sb.Append(Screen.height);
                sb.Append(", DPI: ");
                // Screen.dpi is a float and can be 0 when the platform does not report it.
                sb.Append(Screen.dpi);
                sb.Append('\n');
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
            // Four fixed sections are drawn in order, each in a vertical group closed before the
            // next label; the first two only read values, and the last two edit fields.
            GUILayout.Label("System: ");
            GUILayout.BeginVertical(GUI.skin.textArea);
            {
                DrawDeviceInformation();
            }
            GUILayout.EndVertical();

            GUILayout.Label("Application: ");
            GUILayout.BeginVertical(GUI.skin.textArea);
            {
                DrawApplicationInformation();
            }
            GUILayout.EndVertical();

            GUILayout.Label("Workbench: ");
            GUILayout.BeginVertical(GUI.skin.textArea);
            {
                DrawDiagnosticsConfiguration();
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
        /// Draws the device hardware information.
        /// </summary>
        private void DrawDeviceInformation()
        {
            // Shows the same facts as the dock text, except the shader model line, and every line
            // appears regardless of the dock toggles.
            GUILayout.Label(String.Format("CPU: {0} [{1}] cores", SystemInfo.processorType, SystemInfo.processorCount));

            GUILayout.Label(String.Format("GPU: {0}, API: {1}", SystemInfo.graphicsDeviceName, SystemInfo.graphicsDeviceVersion));

            GUILayout.Label(String.Format("RAM: {0}MB, VRAM: {1} MB", SystemInfo.systemMemorySize, SystemInfo.graphicsMemorySize));

            GUILayout.Label(String.Format("Screen: {0}x{1}@{2}Hz, Window: {3}x{4}, DPI: {5}",
                                           Screen.currentResolution.width,
                                           Screen.currentResolution.height,
                                           Screen.currentResolution.refreshRate,
                                           Screen.width,
                                           Screen.height,
                                           Screen.dpi));
        }

        /// <summary>
        /// Draws the application information.
        /// </summary>
        private void DrawApplicationInformation()
        {
            // Read-only labels from Application; nothing here affects the dirty flag.
            GUILayout.Label(String.Format("Application version: {0}", Application.version));

            GUILayout.Label(String.Format("Unity version: {0}", Application.unityVersion));

            GUILayout.Label(String.Format("Company: {0}", Application.companyName));

            GUILayout.Label(String.Format("Product: {0}", Application.productName));

            GUILayout.Label(String.Format("Language: {0}", Application.systemLanguage));
        }

        /// <summary>
        /// Draws the diagnostics controller.
        /// </summary>
        private void DrawDiagnosticsConfiguration()
        {
            // The toggles write the fields directly on every draw; no dirty flag is raised, since
            // neither value appears in the dock text.
            hotspotTips = GuiWidgets.DrawBoolToggle(hotspotTips, "HotSpot Tips");
            errorTips = GuiWidgets.DrawBoolToggle(errorTips, "Error Tips");
        }

        /// <summary>
        /// Draws the docker controller.
        /// </summary>
        private void DrawDockerController()
        {
            // The dirty flag is raised only when a value differs from the stored one, so drawing
            // the page alone does not force a dock rebuild.
            DiagnosticsDockAnchor anchor = GuiWidgets.DrawDockerRibbon(this.dockAnchor, "Dock Anchor");
            if (dockAnchor != anchor)
            {
                dirty = true;
                dockAnchor = anchor;
            }

            // The float slider result is truncated to an int, keeping the font size between 5 and
            // 25; e.g. 12.7 becomes 12.
            int fontSize = (Int32)GuiWidgets.DrawSlider(value: dockFontSize, label: "Dock Font Size", min: 5f, max: 25f);
            if (dockFontSize != fontSize)
            {
                dirty = true;
                dockFontSize = fontSize;
            }

            Boolean enableDeviceCPU = GuiWidgets.DrawBoolToggle(value: dockDeviceCPU, label: "Dock Device CPU");
            if (dockDeviceCPU != enableDeviceCPU)
            {
                dirty = true;
                dockDeviceCPU = enableDeviceCPU;
            }

            Boolean enableDeviceGPU = GuiWidgets.DrawBoolToggle(value: dockDeviceGPU, label: "Dock Device GPU");
            if (dockDeviceGPU != enableDeviceGPU)
            {
                dirty = true;
                dockDeviceGPU = enableDeviceGPU;
            }

            Boolean enableDeviceMemory = GuiWidgets.DrawBoolToggle(value: dockDeviceMemory, label: "Dock Device Memory");
            if (dockDeviceMemory != enableDeviceMemory)
            {
                dirty = true;
                dockDeviceMemory = enableDeviceMemory;
            }

            Boolean enableDeviceScreen = GuiWidgets.DrawBoolToggle(value: dockDeviceScreen, label: "Dock Device Screen");
            if (dockDeviceScreen != enableDeviceScreen)
            {
                dirty = true;
                dockDeviceScreen = enableDeviceScreen;
            }
        }

        /// <summary>
        /// Gets the GPU shader implement levels in string.
        /// </summary>
        /// <param name="level">The GPU shader level.</param>
        /// <returns>The GPU shader implement level in string.</returns>
        /// <remarks>Actually, different platform just support limited pixel shader models.</remarks>
        private String GetGPUShaderLevelString(Int32 level)
        {
            // Only the five listed levels map to text; any other value, such as 35 or 45, returns
            // "unknown".
            switch (level)
            {
                case 20:
                    return "2.0";

                case 30:
                    return "3.0";

                case 40:
                    return "4.0";

                case 41:
                    return "4.1";

                case 50:
                    return "5.0";

                default:
                    return "unknown";
            }
        }
    }
}
