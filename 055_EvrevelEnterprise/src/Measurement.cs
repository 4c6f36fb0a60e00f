/*
 * Named, pointable measurement with a read-only Length, plus the LineStyle choices for drawn
 * lines.
 */
namespace Evrevel.Enterprise
{
	public interface Measurement : ParametricObject, PointableObject
	{
		void Show();

		void Hide();

		string Name { get; set; }

		float Length { get; }
	}

	public enum LineStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDashDot,
		DashDotDot
	}
}
