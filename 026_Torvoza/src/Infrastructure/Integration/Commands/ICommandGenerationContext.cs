/*
 * Collects command requests and failures while commands are being generated. It answers whether
 * the requests registered so far will create a system or occurrence, or swap an occurrence's
 * article.
 */
using Integration.Components.Concepts;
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
        bool OccurrenceWillSwapArticle(PlannedOccurrenceId plannedOccurrenceId);
    }
}
