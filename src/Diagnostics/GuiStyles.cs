/*
 * Builds one shared set of GUIStyles for the diagnostics GUI and hands them out through static
 * accessors. The static constructor copies each style from the current GUI.skin, or starts from an
 * empty style. It then adjusts padding, margins, fixed sizes and fonts, and assigns backgrounds
 * from Nirvana.TextureMaker.Gray at different levels, storing each style through a private setter.
 * Because it reads GUI.skin, the first call to any accessor has to come from inside an OnGUI pass,
 * as the bench's Draw does.
 */
using UnityEngine;

namespace Diagnostics
{
    internal static class GuiStyles
    {
        /// <summary>
        /// The static constructor writes each field once through its setter, so none is null after
        /// it finishes.
        /// </summary>
        private static GUIStyle window;
        private static GUIStyle panelBox;
        private static GUIStyle titleLabel;
        private static GUIStyle toolbarButton;
        private static GUIStyle contentBox;
        private static GUIStyle buttonStyle;
        private static GUIStyle selectableButton;
        private static GUIStyle horizontalSlider;
        private static GUIStyle sliderThumb;
        private static GUIStyle smallButton;
        private static GUIStyle tinyButton;
        private static GUIStyle iconLabel;
        private static GUIStyle iconLabelDark;
        private static GUIStyle iconLabelMuted;
        private static GUIStyle headerLabel;
        private static GUIStyle captionLabel;
        private static GUIStyle smallLabel;
        private static GUIStyle iconImage;
        private static GUIStyle plainBackground;
        private static GUIStyle darkBackground;

        static GuiStyles()
        {
            // Zero padding makes the window area's content start at its very edge. The background
            // is set through the getter after storing, which works because the getter returns the
            // same instance.
            GUIStyle style = new GUIStyle(GUI.skin.window);
            style.padding = new RectOffset(0, 0, 0, 0);
            GuiStyles.SetWindow(style);
            GuiStyles.Window().normal.background = Nirvana.TextureMaker.Gray(0.114f);

            // PanelBox frames the bench title row. It has no border, a 10 px bottom margin
            // separating it from the tab toolbar, and 5 px of top and bottom padding; RectOffset
            // takes left, right, top, bottom.
            style = new GUIStyle(GUI.skin.box);
            style.border = new RectOffset(0, 0, 0, 0);
            style.margin = new RectOffset(0, 0, 0, 10);
            style.padding = new RectOffset(0, 0, 5, 5);
            GuiStyles.SetPanelBox(style);
            GuiStyles.PanelBox().normal.background = Nirvana.TextureMaker.Gray(0.215f);

            // TitleLabel is centered 16 pt bold with every offset zeroed except 2 px of top
            // padding, which nudges the text down inside the PanelBox row.
            style = new GUIStyle(GUI.skin.label);
            style.alignment = TextAnchor.MiddleCenter;
            style.fontStyle = FontStyle.Bold;
            style.fontSize = 16;
            style.border = new RectOffset(0, 0, 0, 0);
            style.margin = new RectOffset(0, 0, 0, 0);
            style.padding = new RectOffset(0, 0, 2, 0);
            GuiStyles.SetTitleLabel(style);

            // Toolbar draws the selected tab with the on states and the others with normal, hover
            // and active. Unselected tabs keep 0.60 gray text while their background goes from
            // 0.27 to 0.35 on hover and 0.55 when pressed. The selected tab uses 0.44 in all three
            // on states with near-white text, so it does not change when hovered or clicked.
            GuiStyles.SetToolbarButton(new GUIStyle(GUI.skin.button));
            GuiStyles.ToolbarButton().normal.background = Nirvana.TextureMaker.Gray(0.27f);
            GuiStyles.ToolbarButton().normal.textColor = new Color(0.60f, 0.60f, 0.60f, 1f);
            GuiStyles.ToolbarButton().hover.background = Nirvana.TextureMaker.Gray(0.35f);
            GuiStyles.ToolbarButton().hover.textColor = new Color(0.60f, 0.60f, 0.60f, 1f);
            GuiStyles.ToolbarButton().active.background = Nirvana.TextureMaker.Gray(0.55f);
            GuiStyles.ToolbarButton().active.textColor = new Color(0.60f, 0.60f, 0.60f, 1f);
            GuiStyles.ToolbarButton().onNormal.background = Nirvana.TextureMaker.Gray(0.44f);
            GuiStyles.ToolbarButton().onNormal.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);
            GuiStyles.ToolbarButton().onHover.background = Nirvana.TextureMaker.Gray(0.44f);
            GuiStyles.ToolbarButton().onHover.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);
            GuiStyles.ToolbarButton().onActive.background = Nirvana.TextureMaker.Gray(0.44f);
            GuiStyles.ToolbarButton().onActive.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);

            // ContentBox is an unchanged copy of the skin box and frames the scrollable page area.
            GuiStyles.SetContentBox(new GUIStyle(GUI.skin.box));

            // ButtonStyle sets only the off states, using the toolbar's 0.27, 0.35, 0.55
            // background steps but with near-white text; its on states stay as copied from the
            // skin.
            GuiStyles.SetButtonStyle(new GUIStyle(GUI.skin.button));
            GuiStyles.ButtonStyle().normal.background = Nirvana.TextureMaker.Gray(0.27f);
            GuiStyles.ButtonStyle().normal.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);
            GuiStyles.ButtonStyle().hover.background = Nirvana.TextureMaker.Gray(0.35f);
            GuiStyles.ButtonStyle().hover.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);
            GuiStyles.ButtonStyle().active.background = Nirvana.TextureMaker.Gray(0.55f);
            GuiStyles.ButtonStyle().active.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);

            // SelectableButton's off states match an unselected tab. Its on states switch to much
            // lighter backgrounds, 0.80 rising to 1.00 on hover and press, with darker 0.45 text
            // so the label stays readable on the light fill.
            GuiStyles.SetSelectableButton(new GUIStyle(GUI.skin.button));
            GuiStyles.SelectableButton().normal.background = Nirvana.TextureMaker.Gray(0.27f);
            GuiStyles.SelectableButton().normal.textColor = new Color(0.60f, 0.60f, 0.60f, 1f);
            GuiStyles.SelectableButton().hover.background = Nirvana.TextureMaker.Gray(0.35f);
            GuiStyles.SelectableButton().hover.textColor = new Color(0.60f, 0.60f, 0.60f, 1f);
            GuiStyles.SelectableButton().active.background = Nirvana.TextureMaker.Gray(0.55f);
            GuiStyles.SelectableButton().active.textColor = new Color(0.60f, 0.60f, 0.60f, 1f);
            GuiStyles.SelectableButton().onNormal.background = Nirvana.TextureMaker.Gray(0.80f);
            GuiStyles.SelectableButton().onNormal.textColor = new Color(0.45f, 0.45f, 0.45f, 1f);
            GuiStyles.SelectableButton().onHover.background = Nirvana.TextureMaker.Gray(0.90f);
            GuiStyles.SelectableButton().onHover.textColor = new Color(0.45f, 0.45f, 0.45f, 1f);
            GuiStyles.SelectableButton().onActive.background = Nirvana.TextureMaker.Gray(1.00f);
            GuiStyles.SelectableButton().onActive.textColor = new Color(0.45f, 0.45f, 0.45f, 1f);

            // Slider calls take separate track and thumb styles; the thumb brightens 0.77, 0.87,
            // 0.97 from normal to hover to active.
            GuiStyles.SetHorizontalSlider(new GUIStyle(GUI.skin.horizontalSlider));
            GuiStyles.HorizontalSlider().normal.background = Nirvana.TextureMaker.Gray(0.33f);

            GuiStyles.SetSliderThumb(new GUIStyle(GUI.skin.horizontalSliderThumb));
            GuiStyles.SliderThumb().normal.background = Nirvana.TextureMaker.Gray(0.77f);
            GuiStyles.SliderThumb().hover.background = Nirvana.TextureMaker.Gray(0.87f);
            GuiStyles.SliderThumb().active.background = Nirvana.TextureMaker.Gray(0.97f);

            // SmallButton repeats ButtonStyle's colors at a fixed 22 by 22, so its size does not
            // follow its content.
            style = new GUIStyle(GUI.skin.button);
            style.fixedHeight = 22;
            style.fixedWidth = 22;
            GuiStyles.SetSmallButton(style);
            GuiStyles.SmallButton().normal.background = Nirvana.TextureMaker.Gray(0.27f);
            GuiStyles.SmallButton().normal.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);
            GuiStyles.SmallButton().hover.background = Nirvana.TextureMaker.Gray(0.35f);
            GuiStyles.SmallButton().hover.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);
            GuiStyles.SmallButton().active.background = Nirvana.TextureMaker.Gray(0.55f);
            GuiStyles.SmallButton().active.textColor = new Color(0.95f, 0.95f, 0.95f, 1f);

            // TinyButton is a 16 by 16 square with no border or padding and 5 px side margins. Its
            // on backgrounds, 0.40 to 0.60, sit above the off ones, 0.15 to 0.35, so a button in
            // its on state looks brighter.
            style = new GUIStyle(GUI.skin.button);
            style.border = new RectOffset(0, 0, 0, 0);
            style.margin = new RectOffset(5, 5, 0, 0);
            style.padding = new RectOffset(0, 0, 0, 0);
            style.fixedWidth = 16;
            style.fixedHeight = 16;
            GuiStyles.SetTinyButton(style);
            GuiStyles.TinyButton().normal.background = Nirvana.TextureMaker.Gray(0.15f);
            GuiStyles.TinyButton().hover.background = Nirvana.TextureMaker.Gray(0.25f);
            GuiStyles.TinyButton().active.background = Nirvana.TextureMaker.Gray(0.35f);
            GuiStyles.TinyButton().onNormal.background = Nirvana.TextureMaker.Gray(0.40f);
            GuiStyles.TinyButton().onHover.background = Nirvana.TextureMaker.Gray(0.50f);
            GuiStyles.TinyButton().onActive.background = Nirvana.TextureMaker.Gray(0.60f);

            // The three icon label styles draw only their content's image, never text, and share
            // zeroed border and padding. Their backgrounds differ: 1.00 here, 0.25 for
            // IconLabelDark and 0.50 for IconLabelMuted. IconLabelMuted also drops the 2 px side
            // margins, so its icons sit flush against neighbours.
            style = new GUIStyle(GUI.skin.label);
            style.imagePosition = ImagePosition.ImageOnly;
            style.border = new RectOffset(0, 0, 0, 0);
            style.margin = new RectOffset(2, 2, 0, 0);
            style.padding = new RectOffset(0, 0, 0, 0);
            GuiStyles.SetIconLabel(style);
            GuiStyles.IconLabel().normal.background = Nirvana.TextureMaker.Gray(1.00f);

            style = new GUIStyle(GUI.skin.label);
            style.imagePosition = ImagePosition.ImageOnly;
            style.border = new RectOffset(0, 0, 0, 0);
            style.margin = new RectOffset(2, 2, 0, 0);
            style.padding = new RectOffset(0, 0, 0, 0);
            GuiStyles.SetIconLabelDark(style);
            GuiStyles.IconLabelDark().normal.background = Nirvana.TextureMaker.Gray(0.25f);

            style = new GUIStyle(GUI.skin.label);
            style.imagePosition = ImagePosition.ImageOnly;
            style.border = new RectOffset(0, 0, 0, 0);
            style.margin = new RectOffset(0, 0, 0, 0);
            style.padding = new RectOffset(0, 0, 0, 0);
            GuiStyles.SetIconLabelMuted(style);
            GuiStyles.IconLabelMuted().normal.background = Nirvana.TextureMaker.Gray(0.50f);

            // HeaderLabel shares TitleLabel's 16 pt bold font but keeps the skin's alignment,
            // margins and padding.
            style = new GUIStyle(GUI.skin.label);
            style.fontSize = 16;
            style.fontStyle = FontStyle.Bold;
            GuiStyles.SetHeaderLabel(style);

            // CaptionLabel and SmallLabel both use 12 pt text; only CaptionLabel is right-aligned.
            style = new GUIStyle(GUI.skin.label);
            style.fontSize = 12;
            style.alignment = TextAnchor.MiddleRight;
            GuiStyles.SetCaptionLabel(style);

            style = new GUIStyle(GUI.skin.label);
            style.fontSize = 12;
            GuiStyles.SetSmallLabel(style);

            // IconImage takes a fixed 16 by 16 slot and shifts its image 2 px right and down with
            // contentOffset, without changing that slot.
            style = new GUIStyle(GUI.skin.label);
            style.imagePosition = ImagePosition.ImageOnly;
            style.contentOffset = new Vector2(2, 2);
            style.fixedHeight = 16;
            style.fixedWidth = 16;
            GuiStyles.SetIconImage(style);

            // Both background styles start from an empty GUIStyle instead of a skin copy, so they
            // bring none of the skin's margins or padding. Only their backgrounds are set: 0.20
            // for PlainBackground, 0.10 for DarkBackground.
            style = new GUIStyle();
            style.border = new RectOffset(0, 0, 0, 0);
            GuiStyles.SetPlainBackground(style);
            GuiStyles.PlainBackground().normal.background = Nirvana.TextureMaker.Gray(0.20f);

            style = new GUIStyle();
            style.border = new RectOffset(0, 0, 0, 0);
            GuiStyles.SetDarkBackground(style);
            GuiStyles.DarkBackground().normal.background = Nirvana.TextureMaker.Gray(0.10f);
        }

        /// <summary>
        /// Accessors return the shared instance, so changing a property on a returned style changes
        /// it for every later user.
        /// </summary>
        public static GUIStyle Window() { return GuiStyles.window; }
        private static void SetWindow(GUIStyle style) { GuiStyles.window = style; }
        public static GUIStyle PanelBox() { return GuiStyles.panelBox; }
        private static void SetPanelBox(GUIStyle style) { GuiStyles.panelBox = style; }
        public static GUIStyle TitleLabel() { return GuiStyles.titleLabel; }
        private static void SetTitleLabel(GUIStyle style) { GuiStyles.titleLabel = style; }
        public static GUIStyle ToolbarButton() { return GuiStyles.toolbarButton; }
        private static void SetToolbarButton(GUIStyle style) { GuiStyles.toolbarButton = style; }
        public static GUIStyle ContentBox() { return GuiStyles.contentBox; }
        private static void SetContentBox(GUIStyle style) { GuiStyles.contentBox = style; }
        public static GUIStyle ButtonStyle() { return GuiStyles.buttonStyle; }
        private static void SetButtonStyle(GUIStyle style) { GuiStyles.buttonStyle = style; }
        public static GUIStyle SelectableButton() { return GuiStyles.selectableButton; }
        private static void SetSelectableButton(GUIStyle style) { GuiStyles.selectableButton = style; }
        public static GUIStyle HorizontalSlider() { return GuiStyles.horizontalSlider; }
        private static void SetHorizontalSlider(GUIStyle style) { GuiStyles.horizontalSlider = style; }
        public static GUIStyle SliderThumb() { return GuiStyles.sliderThumb; }
        private static void SetSliderThumb(GUIStyle style) { GuiStyles.sliderThumb = style; }
        public static GUIStyle SmallButton() { return GuiStyles.smallButton; }
        private static void SetSmallButton(GUIStyle style) { GuiStyles.smallButton = style; }
        public static GUIStyle TinyButton() { return GuiStyles.tinyButton; }
        private static void SetTinyButton(GUIStyle style) { GuiStyles.tinyButton = style; }
        public static GUIStyle IconLabel() { return GuiStyles.iconLabel; }
        private static void SetIconLabel(GUIStyle style) { GuiStyles.iconLabel = style; }
        public static GUIStyle IconLabelDark() { return GuiStyles.iconLabelDark; }
        private static void SetIconLabelDark(GUIStyle style) { GuiStyles.iconLabelDark = style; }
        public static GUIStyle IconLabelMuted() { return GuiStyles.iconLabelMuted; }
        private static void SetIconLabelMuted(GUIStyle style) { GuiStyles.iconLabelMuted = style; }
        public static GUIStyle HeaderLabel() { return GuiStyles.headerLabel; }
        private static void SetHeaderLabel(GUIStyle style) { GuiStyles.headerLabel = style; }
        public static GUIStyle CaptionLabel() { return GuiStyles.captionLabel; }
        private static void SetCaptionLabel(GUIStyle style) { GuiStyles.captionLabel = style; }
        public static GUIStyle SmallLabel() { return GuiStyles.smallLabel; }
        private static void SetSmallLabel(GUIStyle style) { GuiStyles.smallLabel = style; }
        public static GUIStyle IconImage() { return GuiStyles.iconImage; }
        private static void SetIconImage(GUIStyle style) { GuiStyles.iconImage = style; }
        public static GUIStyle PlainBackground() { return GuiStyles.plainBackground; }
        private static void SetPlainBackground(GUIStyle style) { GuiStyles.plainBackground = style; }
        public static GUIStyle DarkBackground() { return GuiStyles.darkBackground; }
        private static void SetDarkBackground(GUIStyle style) { GuiStyles.darkBackground = style; }
    }
}
