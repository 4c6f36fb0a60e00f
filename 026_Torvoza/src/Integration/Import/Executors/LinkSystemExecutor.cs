/*
 * Reloads a database system and its modelled counterpart, then writes key data and synchronizes
 * attributes between them through RevitSystemSyncer. If the system is missing on either side, the
 * result is a failed result carrying both an exception and a description, rather than a throw. The
 * SystemMapperBuilder is made once per executor and reused for every command it runs.
 */
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Components.Concepts;
using Integration.Import.Services;
using Languages;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Revit.Classes;
using System;
using Domain;
using Infrastructure.Data;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;

namespace Integration.Import.Executors
{
    public class LinkSystemExecutor : CommandExecutor < LinkSystem > {
        private readonly RevitSystemSyncer syncManager;
        private readonly IPlannedSystemsManager plannedSystemsManager;
        private readonly IModelledSystemsManager modelledSystemsManager;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        private readonly SystemMapperBuilder systemMapperBuilder;

        public LinkSystemExecutor(RevitSystemSyncer syncManager, IPlannedSystemsManager plannedSystemsManager, 
            IModelledSystemsManager modelledSystemsManager,
            ISqlExecuter sqlExecuter,
            IProject project
        ) {
            this.syncManager = syncManager;
            this.plannedSystemsManager = plannedSystemsManager;
            this.modelledSystemsManager = modelledSystemsManager;
            this.sqlExecuter = sqlExecuter;
            this.project = project;
            // Built from the mapper registered for Domain.System, with the same SQL executer and
            // project that the sync items get.
            systemMapperBuilder = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), this.sqlExecuter, this.project);
        }

        public override ICommandExecutionResult ExecuteConcrete(LinkSystem cmd) {
            // The database id is converted to its string form to build the planned system id.
            var system = plannedSystemsManager.GetByID(new PlannedSystemId {Value = Convert.ToString(cmd.SystemInDbId)});
            if (system == null) {
                var errorDescription = string.Format(Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_SYSTEM_FROM_DATABASE"),
                    cmd.SystemInDbId);
                return new CommandExecutorResult {
                    IsSuccessful = false,
                    Exception = new CommandPipelineException(errorDescription),
                    ErrorDescription = errorDescription
                };
            }

            var systemInModel = modelledSystemsManager.GetByID(new ModelledSystemId {
                Value = cmd.SystemInModelId
            });

            if (systemInModel == null) {
                var errorDescription = string.Format(Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_SYSTEM_FROM_MODEL"),
                    cmd.SystemInModelId);
                return new CommandExecutorResult {
                    IsSuccessful = false,
                    Exception = new CommandPipelineException(errorDescription),
                    ErrorDescription = errorDescription
                };
            }

            // The sync configuration depends on the modelled system, so it is read only after that
            // system is found.
            var config = syncManager.ConfigurationFor(systemInModel);
            // Reloads the database system with every attribute the configuration lists, before
            // anything is written.
            systemMapperBuilder.Reload(
                system,
                config.AllGaltenixDbAttributes.AsList()
            );//load again everything
            var item = new SystemSyncItem(system, sqlExecuter, project);
            // Key data is written before the item data sync, and both work on the same sync item.
            syncManager.WriteKeyData(item, systemInModel);
            // The first and last flags are fixed; only IsNew comes from the command.
            syncManager.SyncItemData(item, systemInModel, true, cmd.IsNew, false);

            // The event reports the database id exactly as given in the command.
            return new CommandExecutorResult {
                IsSuccessful = true,
                Events = new[] {
                    new SystemSynchronized {SystemId = cmd.SystemInDbId}
                }
            };
        }
    }
}
