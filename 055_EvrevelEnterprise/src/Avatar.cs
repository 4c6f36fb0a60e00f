/*
 * Viewer avatar as a parametric object: settable size, visibility, model, model orientation,
 * camera offset and head orientation, with read-only position and orientation.
 */
namespace Evrevel.Enterprise
{
	using Math;
	public interface Avatar : ParametricObject
	{
		float[] Size
		{
			get;
			set;
		}

		Vec3 Position { get; }

		Rotation4 Orientation { get; }

		bool VisibleAvatar
		{
			get;
			set;
		}

		string AvatarModel
		{
			get;
			set;
		}

		Rotation4 AvatarModelOrientation
		{
			get;
			set;
		}

		Vec3 CameraOffset
		{
			get;
			set;
		}

		Rotation4 HeadOrientation
		{
			get;
			set;
		}
	}
}
