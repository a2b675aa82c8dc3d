/*
 * Static IMGUI helpers for a diagnostics panel. Each one draws a labelled control inside GUILayout
 * horizontal or vertical groups and returns the new value, so callers use them from OnGUI and pass
 * back what they got. Icon textures are built lazily on first use and kept in static fields for
 * reuse.
 */
using Diagnostics;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Nirvana
{
    public static class DiagnosticsGUI
    {
        private static Texture2D crossTexture;
        private static Texture2D[] anchorToolbar;
        private static Texture2D grayTexture;
        private static readonly string[] choice = { "ON", "OFF" };

        /// <summary>
        /// Created once with TextureMaker and then reused; Unity's null comparison also rebuilds it
        /// if the texture object was destroyed.
        /// </summary>
        private static Texture2D CrossTexture
        {
            get
            {
                if (crossTexture == null)
                {
                    crossTexture = TextureMaker.Cross(22, 4, Color.white, Color.clear);
                }
                return crossTexture;
            }
        }

        private static Texture2D[] AnchorToolbar
        {
            get
            {
                if (anchorToolbar == null)
                {
                    // The position of each texture is the toolbar index that Anchor casts to
                    // DiagnosticsDockAnchor, so this order sets which icon picks which anchor
                    // value.
                    anchorToolbar = new[]
                    {
                        TextureMaker.Monochromatic(16, Color.clear),
                        TextureMaker.CornerTopLeft(16, Color.white, Color.clear),
                        TextureMaker.CornerTopRight(16, Color.white, Color.clear),
                        TextureMaker.CornerBottomLeft(16, Color.white, Color.clear),
                        TextureMaker.CornerBottomRight(16, Color.white, Color.clear),
                    };
                }
                return anchorToolbar;
            }
        }

        private static Texture2D GrayTexture
        {
            get
            {
                if (grayTexture == null)
                {
                    grayTexture = TextureMaker.Gray(1F);
                }
                return grayTexture;
            }
        }

        public static DiagnosticsDockAnchor Anchor(DiagnosticsDockAnchor anchor, string label)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            var value = GUILayout.Toolbar((int)anchor, AnchorToolbar, GuiStyles.TinyButton());
            GUILayout.EndHorizontal();
            return (DiagnosticsDockAnchor)value;
        }

        public static int Selection(int index, string label, string[] options)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            var value = GUILayout.Toolbar(index, options, GuiStyles.ToolbarButton());
            GUILayout.EndHorizontal();
            return value;
        }

        public static bool Toggle(bool toggle, string label)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            // Index 0 is ON and 1 is OFF: true selects 0, and clicking OFF returns 1, which the
            // return turns into false.
            int value = GUILayout.Toolbar(toggle? 0: 1, choice, GuiStyles.SelectableButton(), GUILayout.Width(200));
            GUILayout.EndHorizontal();
            return value == 0;
        }

        public static float SliderLabel(float sliderValue, string label, float sliderMinValue, float sliderMaxValue)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label, GUILayout.Width(200));
            sliderValue = GUILayout.HorizontalSlider(sliderValue,
                sliderMinValue, sliderMaxValue,
                GuiStyles.HorizontalSlider(),
                GuiStyles.SliderThumb());
            GUILayout.Space(10);
            // Shows the value with two decimals, so 0.456 appears as 0.46.
            GUILayout.Label(string.Format("{0:F2}", sliderValue), GUILayout.ExpandWidth(false));
            GUILayout.EndHorizontal();
            return sliderValue;
        }

        public static bool CloseButton()
        {
            // Returns true only on the frame the cross button is clicked.
            return GUILayout.Button(CrossTexture, GuiStyles.SmallButton());
        }

        public static void ChartPillar(float length, float maxLength)
        {
            GUILayout.BeginVertical(GUILayout.Height(maxLength));
            // Empty space above pushes the bar to the bottom, so a length of 30 with a maxLength
            // of 100 gives 70 of space and then a bar 30 high.
            GUILayout.Space(maxLength - length);
            GUILayout.Label(string.Empty, GuiStyles.IconLabel(), GUILayout.Height(length));
            GUILayout.EndVertical();
        }

        public static void Progress(float length, float maxLength, float height)
        {
            GUILayout.BeginHorizontal(GuiStyles.IconLabelDark(), GUILayout.Width(maxLength), GUILayout.Height(height));
            // The filled part comes first and the rest is space, so 40 of 100 gives a fill 40 wide
            // and 60 of dark background.
            GUILayout.Label(string.Empty, GuiStyles.IconLabelMuted(), GUILayout.Width(length), GUILayout.Height(height));
            GUILayout.Space(maxLength - length);
            GUILayout.EndHorizontal();
        }
    }
}
