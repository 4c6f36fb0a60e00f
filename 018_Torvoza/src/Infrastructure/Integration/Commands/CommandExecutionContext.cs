/*
 * Keeps the results of commands already handled and answers questions from the events those
 * results produced: whether a system or occurrence was created in the database, and which id it
 * got. Find pairs each stored result's request with its events of a chosen type, and the four
 * query methods build on it.
 */
namespace Infrastructure.Integration.Commands
{
	using global::Integration.Import;
	using global::Integration.Components.Concepts;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class CommandExecutionContext : ICommandExecutionContext
	{
		private readonly IList<ICommandResult> previousResults = new List<ICommandResult>();

		public void ReportResult(ICommandResult res)
		{
			previousResults.Add(res);
		}

		/// <summary>
		/// Copies the result list into a fresh context, so results added to the copy do not reach
		/// this one; the result objects themselves are shared.
		/// </summary>
		public CommandExecutionContext Clone()
		{
			var clonedCtx = new CommandExecutionContext();
			previousResults.ForEach(clonedCtx.previousResults.Add);
			return clonedCtx;
		}

		/// <summary>
		/// Keeps results whose request is a TRequest and treats null Events as empty. It yields
		/// only the TEvent events for which the condition holds on that request and event pair.
		/// </summary>
		public IEnumerable<TEvent> Find<TRequest, TEvent>(Func<TRequest, TEvent, bool> condition)
		{
			return previousResults
				.Where(res => res.Request is TRequest)
				.SelectMany(res => (res.ExecutionResult.Events ?? Enumerable.Empty<ICommandEvent>()).OfType<TEvent>().Select(e => new { Request = (TRequest)res.Request, Event = e }))
				.Where(response => condition(response.Request, response.Event))
				.Select(response => response.Event);
		}

		public bool SystemHasBeenCreatedInDb(string systemIdInModel)
		{
			return Find<CreateSystemForModelledSystem, SystemCreated>(
				(req, e) => Equals(req.ModelledSystemId, systemIdInModel)).Any();
		}

		/// <summary>
		/// Single throws when there is no matching SystemCreated event, and also when there are
		/// several, so a true answer from SystemHasBeenCreatedInDb alone does not guarantee
		/// success.
		/// </summary>
		public PlannedSystemId GetCreatedSystemIdInDb(string systemIdInModel)
		{
			return Find<CreateSystemForModelledSystem, SystemCreated>(
				(req, e) => Equals(req.ModelledSystemId, systemIdInModel))
				.Select(e => e.SystemId)
				.Single();
		}

		/// <summary>
		/// Component ids must match in the same order, as SequenceEqual requires; events with an
		/// empty OccurrenceId are not counted here, though GetCreatedOccurrenceIdInDb does not
		/// filter them.
		/// </summary>
		public bool OccurrenceHasBeenCreatedInDb(IEnumerable<string> instanceIdsInModel)
		{
			return Find<CreateOccurrenceForComponent, OccurrenceCreated>(
				(req, e) => req.ComponentIds.SequenceEqual(instanceIdsInModel)).Where(e => !e.OccurrenceId.IsEmpty()).Any();
		}

		public PlannedOccurrenceId GetCreatedOccurrenceIdInDb(IEnumerable<string> instanceIdsInModel)
		{
			return Find<CreateOccurrenceForComponent, OccurrenceCreated>(
				(req, e) => req.ComponentIds.SequenceEqual(instanceIdsInModel))
				.Select(e => e.OccurrenceId)
				.Single();
		}
	}
}
