/*
 * Status values for how two sides of a link relate; Unknown is zero, so an unset field reads as
 * Unknown.
 */
namespace Integration.Components.Concepts
{
	public enum RelationshipStatus
	{
		Unknown = 0,
		Error = 1,
		ModelledOnly = 2,
		PlannedOnly = 3,
		Linked = 4,
		LinkedWithMismatch = 5
	}
}
