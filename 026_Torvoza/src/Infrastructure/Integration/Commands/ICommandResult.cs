namespace Infrastructure.Integration.Commands
{
    /// <summary>
    /// Encapsulates result of a command validation and execution
    /// </summary>
    public interface ICommandResult
	{
		/// <summary>
		/// Covers both validation and execution.
		/// </summary>
		bool IsSuccessful { get; }

		string ErrorDescription { get; }

		ICommandRequest Request { get; }

		/// <summary>
		/// The request is checked again at execution time, because state may have changed since the
		/// preview.
		/// </summary>
		ICommandValidationResult ValidationResult { get; }

		ICommandExecutionResult ExecutionResult { get; }
	}
}
