/*
 * Four corner positions, plus None (0) for no docking.
 */
namespace Nirvana
{
	public enum DiagnosticsDockAnchor
	{
		None = 0, 
		TopLeft, 
		TopRight, 
		BottomLeft, 
		BottomRight
	}
}
