/*
 * Registers the command requests and failures for one imported domain object in a generation
 * context.
 */
using Integration.Import.InitialState;

namespace Infrastructure.Integration.Commands
{
    public interface IRequestsProvider
    {
        void RegisterRequests(
            IDomainObject importedItem,
            ICommandGenerationContext inContext);
    }
}
