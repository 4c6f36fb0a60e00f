/*
 * Offers, for one domain object and generation context, either a request or a failure, or an empty
 * Maybe when neither applies.
 */
using Infrastructure.Syntax;

namespace Infrastructure.Integration.Commands
{
    public interface IRequestProviderSingle<in TDomainObject>
    {
        Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(TDomainObject forObject, ICommandGenerationContext context);
    }
}
