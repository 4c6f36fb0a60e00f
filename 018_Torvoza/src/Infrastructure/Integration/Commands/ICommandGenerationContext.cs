/*
 * Collects command requests and failures while commands are generated. Contains checks registered
 * requests of one type against a predicate. The two WillBeCreatedInDb queries check systems or
 * occurrences, keyed by model ids, that are due to be created.
 */
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public interface ICommandGenerationContext
    {
        void Register(ICommandRequest cmd);
        bool Contains<TRequest>(System.Func<TRequest, bool> condition) where TRequest : ICommandRequest;
        void RegisterFailure(ICommandRequestFailure error);

        bool SystemWillBeCreatedInDb(string systemIdInModel);
        bool OccurrenceWillBeCreatedInDb(IEnumerable<string> instanceIdsInModel);
    }
}
