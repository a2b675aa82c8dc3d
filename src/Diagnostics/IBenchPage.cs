namespace Diagnostics
{
    /// <summary>
    /// A page of the diagnostics bench.
    /// </summary>
    internal interface IBenchPage
    {
        string GetTitle();

        void DrawPanel();
    }
}
