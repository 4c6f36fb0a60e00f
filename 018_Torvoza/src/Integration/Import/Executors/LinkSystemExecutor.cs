/*
 * Reloads a system from the database and the matching system from the model, writes the key data
 * that links them, syncs the item data, and emits a SystemSynchronized event. A lookup that finds
 * nothing returns an unsuccessful result carrying both the message and an exception instead of
 * throwing.
 */
namespace Integration.Import.Executors
{
	using Concepts.Syncing;
	using Domain;
	using Infrastructure.Data;
	using Infrastructure.Integration;
	using Infrastructure.Integration.Commands;
	using Integration.Components.Concepts;
	using Torvoza.Galtenix;
	using Torvoza.Galtenix.Addins;
	using Torvoza.Galtenix.Language;
	using Torvoza.Galtenix.Revit.Classes;
	using System;

	public class LinkSystemExecutor : CommandExecutor<LinkSystem>
	{
		private readonly ISyncDataManager syncManager;
		private readonly IPlannedSystemsManager plannedSystemsManager;
		private readonly IModelledSystemsManager modelledSystemsManager;
		private readonly ISqlExecuter sqlExecuter;
		private readonly IProject project;

		public LinkSystemExecutor(
			ISyncDataManager syncManager,
			IPlannedSystemsManager plannedSystemsManager,
			IModelledSystemsManager modelledSystemsManager,
			ISqlExecuter sqlExecuter,
			IProject project)
		{
			this.syncManager = syncManager;
			this.plannedSystemsManager = plannedSystemsManager;
			this.modelledSystemsManager = modelledSystemsManager;
			this.sqlExecuter = sqlExecuter;
			this.project = project;
		}

		public override ICommandExecutionResult ExecuteConcrete(LinkSystem cmd)
		{
			// The database id from the command is converted to a string to build the
			// PlannedSystemId.
			var dbSystem = this.plannedSystemsManager.GetByID(new PlannedSystemId { Value = Convert.ToString(cmd.SystemInDbId) });
			if (dbSystem == null)
			{
				var msg = string.Format(Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_SYSTEM_FROM_DATABASE"), cmd.SystemInDbId);
				// Returning instead of throwing makes the composite handler stop at this step
				// without wrapping an exception, and its context is not committed.
				return new CommandExecutorResult { IsSuccessful = false, Exception = new CommandPipelineException(msg), ErrorDescription = msg };
			}

			var revitSystem = this.modelledSystemsManager.GetByID(new ModelledSystemId { Value = cmd.SystemInModelId });
			if (revitSystem == null)
			{
				var msg = string.Format(Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_SYSTEM_FROM_MODEL"), cmd.SystemInModelId);
				return new CommandExecutorResult { IsSuccessful = false, Exception = new CommandPipelineException(msg), ErrorDescription = msg };
			}

			var systemItem = new SystemSyncItem(dbSystem, sqlExecuter, project);
			// Key data is written before the item data is synced, and the command's IsNew flag is
			// passed to the sync.
			this.syncManager.WriteKeyData(systemItem, revitSystem, null, null);
			this.syncManager.SyncItemData(systemItem, revitSystem, true, cmd.IsNew, false);

			var result = new CommandExecutorResult();
			result.IsSuccessful = true;
			// The event carries the command's database system id, not an id read back from the
			// reloaded system.
			result.Events = new SystemSynchronized[]
			{
				new SystemSynchronized{ SystemId = cmd.SystemInDbId }
			};
			return result;
		}
	}
}
