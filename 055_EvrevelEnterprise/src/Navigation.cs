/*
 * Navigation parametric object: string navigation and transition types with their available lists,
 * transition time, collision detection, headlight, speed and the Avatar.
 */
namespace Evrevel.Enterprise
{
	public interface Navigation : ParametricObject
	{
		string[] AvailableTypes { get; }

		string CurrentType { get; set; }

		float TransitionTime { get; set; }

		string[] AvailableTransitionTypes { get; }

		string CurrentTransitionType { get; set; }

		bool CollisionDetection { get; set; }

		bool Headlight { get; set; }

		float Speed { get; set; }

		Avatar AvatarObject { get; }
	}
}
