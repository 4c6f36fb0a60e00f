using System;
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
	/// <summary>
	/// Request for a command to be executed.
	/// Request itself doesn't contain enough knowledge about
	/// the state of the system to execute it. Data for complete
	/// execution may come from Command Executor.
	/// </summary>
	public interface ICommandRequest
	{
		/// <summary>
		/// Identifies the request across generation and execution.
		/// </summary>
		Guid GlobalId { get; }
		/// <summary>
		/// The simpler requests this request consists of.
		/// </summary>
		IEnumerable<ICommandRequest> BasicRequests { get; }
		string Description { get; }
	}
}
