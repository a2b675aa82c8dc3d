using Nirvana;

namespace Diagnostics
{
    /// <summary>
    /// A panel whose summary text can be docked in a screen corner.
    /// </summary>
    internal interface IUpdatableFeature
    {
        DiagnosticsDockAnchor GetDockAnchor();

        bool IsDirty();

        void SetIsDirty(bool dirty);

        string BuildDockText();
    }
}
