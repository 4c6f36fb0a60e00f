using Infrastructure.Syntax;

namespace Infrastructure.Integration.Commands
{
	/// <summary>
	/// Generates corresponding command requests 
    /// for a given imported object (from external system)
	/// in case those requests apply.
	/// </summary>
	public interface IRequestProviderSingle<in TDomainObject>
	{
		/// <summary>
		/// Maybe is empty when no request applies. Either holds the request itself or a failure
		/// explaining why it cannot be made.
		/// </summary>
		Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(
			TDomainObject forObject,
			ICommandGenerationContext context);
	}
}
