/*
 * Draws a tabbed diagnostics window with Unity's immediate-mode GUI. Registered pages supply the
 * toolbar titles, and only the selected page draws its panel inside a scroll view. The title array
 * is rebuilt on the next draw after a page is added. Draw returns false once the header's icon
 * button is pressed, so the caller can stop showing the window.
 */
using System.Collections.Generic;
using Nirvana;
using UnityEngine;

namespace Diagnostics
{
    internal sealed class DiagnosticsBench
    {
        private List<IBenchPage> pages = new List<IBenchPage>();
        private string[] titles;
        private bool titlesDirty;
        private int selectedIndex;
        private Vector2 scrollPosition;

        public DiagnosticsBench()
        {
        }

        internal void AddPage(IBenchPage page)
        {
            this.pages.Add(page);
            this.titlesDirty = true;
        }

        internal bool Draw(DiagnosticsSystem system)
        {
            Rect window;
            // Portrait screens get a tall 668 by 1180 area and landscape screens a wide 1180 by
            // 668 one, measured in whatever GUI scale the caller has set.
            if (Screen.height > Screen.width)
                window = new Rect(50, 50, 2 * 334, 2 * 590);
            else window = new Rect(50, 50, 2 * 590, 2 * 334);

            GUILayout.BeginArea(window, GuiStyles.Window());

            bool open = true;
            GUILayout.BeginHorizontal(GuiStyles.PanelBox());
            GUILayout.Space(20);
            GUILayout.Label("Diagnostics Bench", GuiStyles.TitleLabel());
            if (GuiWidgets.DrawIconButton()) open = false;
            GUILayout.EndHorizontal();

            if (this.titlesDirty)
            {
                this.titles = new string[this.pages.Count];
                for (int i = 0; i < this.pages.Count; i++)
                    this.titles[i] = this.pages[i].GetTitle();
                this.titlesDirty = false;
            }

            // Toolbar returns the clicked index, so storing it keeps the selected tab across
            // frames.
            this.selectedIndex = GUILayout.Toolbar(this.selectedIndex, this.titles, GuiStyles.ToolbarButton());

            GUILayout.BeginVertical(GuiStyles.ContentBox());
            this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
            this.pages[this.selectedIndex].DrawPanel();
            GUILayout.EndScrollView();
            GUILayout.Space(10);
            GUILayout.EndVertical();

            GUILayout.EndArea();
            return open;
        }
    }
}
