/*
 * Registers the requests for an imported domain object into a generation context.
 */
using Integration.Import.InitialState;

namespace Infrastructure.Integration.Commands
{
    public interface IRequestsProvider
    {
        void RegisterRequests(IDomainObject importedItem, ICommandGenerationContext inContext);
    }
}
