/*
 * Declares one bool-returning Promote operation taking an Occurrence and a System.
 */
namespace Domain.Services.Systems
{
	public interface IPromoteToSystemComponentService
	{
		bool Promote(
			Occurrence occurrence,
			System system);
	}
}
