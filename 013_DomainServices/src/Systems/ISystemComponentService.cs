namespace Domain.Services.Systems
{
	/// <summary>
	/// Contract for saving one system component; the bool reports success.
	/// </summary>
	public interface ISystemComponentService
	{
		/// <summary>
		/// Saves a System Component
		/// </summary>
		/// <param name="occurrence">System component to save</param>
		/// <returns>True if save succeded</returns>
		bool SaveSystemComponent ( Occurrence occurrence );
	}
}
