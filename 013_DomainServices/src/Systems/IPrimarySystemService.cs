/*
 * Declares one bool-returning operation that links an Occurrence to a System.
 */
namespace Domain.Services.Systems
{
	public interface IPrimarySystemService
	{
		bool SetPrimarySystem(
			Occurrence occurrence,
			System system);
	}
}
