/*
 * Bindable viewpoint with text, position, orientation, center of rotation and field of view.
 */
namespace Evrevel.Enterprise
{
	using Evrevel.Enterprise.Math;

	public interface Viewpoint : BindableObject, ParametricObject
	{
		string Text { get; set; }

		Vec3 Position { get; set; }

		Rotation4 Orientation { get; set; }

		Vec3 CenterOfRotation { get; set; }

		float FieldOfView { get; set; }
	}
}
