/*
 * Links an occurrence to the instances whose external ids the command lists, syncs their data, and
 * emits an OccurrenceSynchronized event on success. Instances are resolved in two steps: external
 * id to source id, then source id to instance.
 */
namespace Integration.Import.Executors
{
	using Domain;
	using Integration.Components.Concepts;
	using Infrastructure.Integration.Commands;
	using Integration.Revit;
	using Torvoza.Galtenix;
	using Torvoza.Galtenix.Language;
	using System.Linq;
	using Infrastructure.Integration;

	public class LinkOccurrenceExecutor<TInstance> : CommandExecutor<LinkOccurrence>
	{
		private readonly ICanLinkAndSync<TInstance> service;
		private readonly IOccurrencesManager occurrenceManager;
		private readonly IInstancesManager<TInstance> instanceManager;

		public LinkOccurrenceExecutor(
			ICanLinkAndSync<TInstance> service,
			IOccurrencesManager occurrenceManager,
			IInstancesManager<TInstance> instanceManager)
		{
			this.service = service;
			this.occurrenceManager = occurrenceManager;
			this.instanceManager = instanceManager;
		}

		public override ICommandExecutionResult ExecuteConcrete(LinkOccurrence cmd)
		{
			//fetch the occurrence
			var occurrence = occurrenceManager.GetByID(cmd.OccurrenceId);
			// A missing occurrence throws rather than returning a failed result.
			if (occurrence == null)
			{
				var msg = string.Format(Language.GetLang("LANG_UNABLE_TO_FETCH_THE_OCCURRENCE_BY_INTERNAL_ID"), cmd.OccurrenceId);
				throw new CommandPipelineException(msg);
			}

			//fetch instances and the occurrence is supposed to be linked to
			var instanceSourceIds = this.instanceManager.GetByExtIds(cmd.InstanceIds).Select(x => x.Value).ToList();
			var sourceInstances = instanceSourceIds.Where(id => !id.IsEmpty()).Select(id => this.instanceManager.GetByID(id)).IgnoreNulls().ToList();

			//link the occurrence with instances and do the sync
			var succeeded = this.service.LinkAndSyncData(occurrence, sourceInstances, cmd.IsNew);

			//return the results
			if (!succeeded)
			{
				// This failure has no error text or events, so the handler's combined error text
				// shows nothing from execution.
				return new CommandExecutorResult { IsSuccessful = false };
			}

			var result = new CommandExecutorResult();
			result.IsSuccessful = true;
			result.Events = new OccurrenceSynchronized[]
			{
				new OccurrenceSynchronized{ OccurrenceId = (int)cmd.OccurrenceId}
			};
			return result;
		}
	}
}
