/*
 * Bindable viewpoint with text, pose and center of rotation; unlike Viewpoint it has no
 * FieldOfView.
 */
namespace Evrevel.Enterprise
{
	using Evrevel.Enterprise.Math;

	public interface OrthoViewpoint : BindableObject, ParametricObject
	{
		string Text { get; set; }

		Vec3 Position { get; set; }

		Rotation4 Orientation { get; set; }

		Vec3 CenterOfRotation { get; set; }
	}
}
