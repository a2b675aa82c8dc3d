/*
 * Provides the small immediate-mode controls shared by the diagnostics pages. Each Draw method
 * lays out a label beside a control inside its own horizontal or vertical group and returns the
 * possibly edited value, leaving change detection to the caller. Textures for the close icon, the
 * dock ribbon and the background are created lazily on first use and kept in static fields for
 * later calls.
 */
using System;

using Nirvana;
using UnityEngine;

namespace Diagnostics
{
    internal static class GuiWidgets
    {
        /// <summary>
        /// Shared by every caller; Unity's overloaded null check also treats a destroyed texture as
        /// null, so the getters recreate it in that case.
        /// </summary>
        private static Texture2D closeIcon;
        private static Texture2D[] dock;
        private static Texture2D background;

        /// <summary>
        /// Enabled and disabled string constants.
        /// </summary>
        private static readonly string[] onOffLabels = new[] { "ON", "OFF" };

        /// <summary>
        /// Gets the texture of the close icon.
        /// </summary>
        /// <returns>The texture of the close icon.</returns>
        private static Texture2D GetCloseIconTexture()
        {
            if (closeIcon == null)
                closeIcon = TextureMaker.Cross(22, 4, Color.white, Color.clear);

            return closeIcon;
        }

        /// <summary>
        /// Gets the textures of the dock anchor ribbon.
        /// </summary>
        /// <returns>The textures of the dock anchor ribbon.</returns>
        private static Texture2D[] GetDockerAnchorTexture()
        {
            // Element order has to match the DiagnosticsDockAnchor values, because DrawDockerRibbon casts the
            // toolbar index straight to DiagnosticsDockAnchor.
            if (dock == null)
                dock = new[]
                       {
                               TextureMaker.Monochromatic(16, Color.clear),
                               TextureMaker.CornerTopLeft(16, Color.white, Color.clear),
                               TextureMaker.CornerTopRight(16, Color.white, Color.clear),
                               TextureMaker.CornerBottomLeft(16, Color.white, Color.clear),
                               TextureMaker.CornerBottomRight(16, Color.white, Color.clear)
                       };

            return dock;
        }

        /// <summary>
        /// Gets the texture for basic background.
        /// </summary>
        /// <returns>The texture for basic background.</returns>
        private static Texture2D GetBasicTexture()
        {
            if (background == null)
                background = TextureMaker.Gray(1f);

            return background;
        }

        public static int DrawToolbar(int value, string label, string[] options)
        {
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label(label);
                // The toolbar returns the clicked index, or the index passed in when nothing is
                // clicked during this event.
                value = GUILayout.Toolbar(value, options, GuiStyles.ToolbarButton());
            }
            GUILayout.EndHorizontal();

            return value;
        }

        public static bool DrawBoolToggle(bool value, string label)
        {
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label(label);
                // A bool becomes a two-button toolbar: true selects ON at index 0, false selects
                // OFF at index 1, and the chosen index is turned back into a bool.
                Int32 index = value ? 0 : 1;
                index = GUILayout.Toolbar(index, onOffLabels, GuiStyles.SelectableButton(), GUILayout.Width(200f));
                value = (index == 0);
            }
            GUILayout.EndHorizontal();

            return value;
        }

        public static float DrawSlider(float value, string label, float min, float max)
        {
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label(label, GUILayout.Width(200f));
                // The returned value lies between min and max; the readout shows it with two
                // decimals, e.g. 12.00 for a font size of 12.
                value = GUILayout.HorizontalSlider(value, min, max, GuiStyles.HorizontalSlider(), GuiStyles.SliderThumb());
                GUILayout.Space(10);
                GUILayout.Label(string.Format("{0:F2}", value), GUILayout.ExpandWidth(false));
            }
            GUILayout.EndHorizontal();

            return value;
        }

        public static Boolean DrawIconButton()
        {
            // True only during the event in which the button is clicked.
            return GUILayout.Button(GetCloseIconTexture(), GuiStyles.SmallButton());
        }

        public static void DrawVerticalBar(Single value, Single total)
        {
            GUILayout.BeginVertical(GUILayout.Height(total));
            {
                // Leading space of total minus value pushes the bar to the bottom of a
                // fixed-height column; e.g. value 30 of 100 leaves 70 empty above a 30-tall bar.
                GUILayout.Space(total - value);
                GUILayout.Label(String.Empty, GuiStyles.IconLabel(), GUILayout.Height(value));
            }
            GUILayout.EndVertical();
        }

        public static void DrawHorizontalBar(Single value, Single total, Single height)
        {
            GUILayout.BeginHorizontal(GuiStyles.IconLabelDark(), GUILayout.Width(total), GUILayout.Height(height));
            {
                // Mirror of DrawVerticalBar: the filled part is drawn first, and the remainder is
                // left as space inside a background of width total.
                GUILayout.Label(String.Empty, GuiStyles.IconLabelMuted(), GUILayout.Width(value), GUILayout.Height(height));
                GUILayout.Space(total - value);
            }
            GUILayout.EndHorizontal();
        }

        internal static DiagnosticsDockAnchor DrawDockerRibbon(DiagnosticsDockAnchor value, string label)
        {
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label(label);
                // The enum is shown as a toolbar of texture buttons selected by its integer value,
                // and the clicked index is cast back.
                Int32 index = GUILayout.Toolbar((Int32)value, GetDockerAnchorTexture(), GuiStyles.TinyButton());
                value = (DiagnosticsDockAnchor)index;
            }

            GUILayout.EndHorizontal();

            return value;
        }
    }
}
