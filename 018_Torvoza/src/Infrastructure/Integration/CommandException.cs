/*
 * Two exception types: one wraps a failure raised while running a command together with its cause,
 * the other reports a pipeline error that carries only a message.
 */
namespace Infrastructure.Integration
{
	using System;

	public class CommandExecutionException : ApplicationException
	{
		public CommandExecutionException(string msg, Exception innerException) : base(msg, innerException)
		{ }
	}

	public class CommandPipelineException : ApplicationException
	{
		public CommandPipelineException(string message) : base(message)
		{ }
	}
}
