using System.Collections.Generic;
using Nirvana;
using UnityEngine;

namespace Diagnostics
{
    /// <summary>
    /// Draws the docked text of each feature in its screen corner. A text is rebuilt only when its
    /// feature is dirty, and the flag is cleared after.
    /// </summary>
    internal sealed class FeatureUpdater
    {
        private List<IUpdatableFeature> features = new List<IUpdatableFeature>();
        private List<string> texts = new List<string>();
        private GUIStyle style;

        internal void AddFeature(IUpdatableFeature feature)
        {
            this.features.Add(feature);
            this.texts.Add(null);
        }

        /// <remarks>All OnGUI calls must in a MonoBehaviour.OnGUI message cycle.</remarks>
        internal void UpdateFeatures()
        {
            if (this.style == null)
            {
                this.style = new GUIStyle(GUI.skin.label);
                this.style.richText = true;
            }

            Rect screen = new Rect(0, 0, Screen.width, Screen.height);
            for (int i = 0; i < this.features.Count; i++)
            {
                IUpdatableFeature feature = this.features[i];
                DiagnosticsDockAnchor anchor = feature.GetDockAnchor();
                if (anchor == DiagnosticsDockAnchor.None)
                    continue;

                if (feature.IsDirty())
                {
                    this.texts[i] = feature.BuildDockText();
                    feature.SetIsDirty(false);
                }

                switch (anchor)
                {
                    case DiagnosticsDockAnchor.TopLeft: this.style.alignment = TextAnchor.UpperLeft; break;
                    case DiagnosticsDockAnchor.TopRight: this.style.alignment = TextAnchor.UpperRight; break;
                    case DiagnosticsDockAnchor.BottomLeft: this.style.alignment = TextAnchor.LowerLeft; break;
                    default: this.style.alignment = TextAnchor.LowerRight; break;
                }
                GUI.Label(screen, this.texts[i], this.style);
            }
        }
    }
}
