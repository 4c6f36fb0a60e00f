using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
	/// <summary>
    /// A result of executing a set of commands.
	/// </summary>
	public interface ICompositeCommandResult
	{
		/// <summary>
		/// Summarises the results in PartResults.
		/// </summary>
		bool IsSuccessful { get; }
		ICommandRequest Request { get; }

		/// <summary>
		/// One result for each part request.
		/// </summary>
		IEnumerable<ICommandResult> PartResults { get; }
	}
}
