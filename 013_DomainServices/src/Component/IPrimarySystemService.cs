/*
 * Sets a system as the primary one for an occurrence and returns a boolean result.
 */
namespace Domain.Services.Component
{
	public interface IPrimarySystemService
	{
		bool SetPrimarySystem(Occurrence occurrence, System system);
	}
}
