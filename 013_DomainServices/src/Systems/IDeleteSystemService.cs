using System.Collections.Generic;

namespace Domain.Services.Systems
{
	/// <summary>
	/// Contract for deleting systems, either on their own or together with their members.
	/// </summary>
	public interface IDeleteSystemService
	{
		/// <summary>
		/// Deletes Systems
		/// </summary>
		/// <param name="systems">Systems to delete</param>
		/// <returns>True if delete succeded</returns>
		bool DeleteSystems ( IEnumerable<System> systems );

		/// <summary>
		/// Unlike DeleteSystems, this also deletes the systems' members.
		/// </summary>
		bool DeleteSystemsAndMembers ( IEnumerable<System> systems );
	}
}
