/*
 * Makes an occurrence a member of a system for a SetComponentMembership command, and makes that
 * system the occurrence's primary one if it has none yet. The command's occurrence and system ids
 * are turned into planned ids from their string forms, and both items are loaded by id. The system
 * is added to the occurrence's membership list, and the occurrence is saved through a
 * DbItemPersister before the primary check runs. The primary link is written by a direct SQL
 * insert into primary_system, after which the occurrence is reloaded.
 */
using System;
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.Executors
{
    public class CreateSystemMembershipExecutor : CommandExecutor<SetComponentMembership>
    {
        private readonly IOccurrencesManager occurrencesManager;
        private readonly IPlannedSystemsManager systemManager;
        private readonly Infrastructure.Data.ISqlExecuter sqlExecuter;

        public CreateSystemMembershipExecutor(IOccurrencesManager occurrencesManager, IPlannedSystemsManager systemManager, Infrastructure.Data.ISqlExecuter sqlExecuter)
        {
            this.occurrencesManager = occurrencesManager;
            this.systemManager = systemManager;
            this.sqlExecuter = sqlExecuter;
        }

        public override ICommandExecutionResult ExecuteConcrete(SetComponentMembership cmd)
        {
            var occId = new PlannedOccurrenceId {Value = cmd.OccurrenceId.ToString()};
            var sysId = new PlannedSystemId {Value = cmd.SystemId.ToString()};

            var occ = occurrencesManager.GetByID(occId);
            var sys = systemManager.GetByID(sysId);

            var persister = new DbItemPersister<Occurrence>(sqlExecuter);
            // The membership save is already done when the primary-system step runs, and nothing
            // here undoes it if that step then fails.
            occ.MemberOfSystems.AddUnique(sys);
            persister.Save(occ);

            // This system becomes primary only for an occurrence whose PrimarySystemId is not
            // positive. An occurrence that already has a primary system keeps it.
            if (!PrimarySystemIsDefined(occ))
            {
                var res = SetAsPrimary(sys, occ);
                if (!res.HasValue)
                {
                    return new CommandExecutorResult
                           {
                               IsSuccessful = false,
                               ErrorDescription = res.Exception
                           };
                }
            }

            return new CommandExecutorResult
                   {
                       IsSuccessful = true
                   };
        }

        /// <summary>
        /// Binds both ids as named parameters for the insert. A false return from ExecuteNoneQuery
        /// becomes an error Result with a localized message. Otherwise the method returns the
        /// reload result, and the caller also reports failure when that result has no value.
        /// </summary>
        private Result<Occurrence> SetAsPrimary(Domain.System system, Occurrence occurrence)
        {
            var dict = new Dictionary<string, object>
                       {
                           {"system_id", system.Id},
                           {"occurrence_id", occurrence.Id}
                       };

            bool res = sqlExecuter.ExecuteNoneQuery
                ("INSERT INTO primary_system (system_id, occurrence_id) VALUES (:system_id, :occurrence_id)",
                 dict);

            if (!res)
            {
                return Result<Occurrence>.Error(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_SET_THE_PRIMARY_SYSTEM"));
            }

            return occurrencesManager.Reload(occurrence);
        }

        /// <summary>
        /// A PrimarySystemId of 0 or below means no primary system is recorded.
        /// </summary>
        private static bool PrimarySystemIsDefined(Occurrence occurrence)
        {
            return occurrence.PrimarySystemId > 0;
        }
    }
}
