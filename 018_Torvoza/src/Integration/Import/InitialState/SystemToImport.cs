/*
 * Wraps a LinkedSystem, which has a modelled side and possibly a planned side stored in the
 * database. Optional base equipment and classification are set through With methods that change
 * this same instance and return it. The properties build descriptions and ids from both sides.
 * Several of them call the planned-systems manager on each read to find the system component
 * stored on the planned system, and comparing that component with the base equipment's stored
 * occurrence decides SystemComponentOnSystemInDbIsSetDifferently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Component;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.InitialState
{
    public class SystemToImport : IDomainObject  
    {
        private readonly IPlannedSystemsManager systemsManager;
        /// <summary>
        /// Holds the localized text for the not-defined key, fetched once in the constructor. It is
        /// returned when no stored system component exists.
        /// </summary>
        private readonly string notDefined;

        public LinkedSystem Content { get; private set; }

        public Maybe<ComponentToImport> BaseEquipment { get; private set; } = Maybe<ComponentToImport>.Nothing;

        public Maybe<ClassificationEntry> Classification { get; private set; } = Maybe<ClassificationEntry>.Nothing;

        public SystemToImport(LinkedSystem content, IPlannedSystemsManager systemsManager)
        {
            this.systemsManager = systemsManager;
            Content = content;
            notDefined = Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_DEFINED");
        }

        public SystemToImport WithBaseEquipment(ComponentToImport baseEqmnt)
        {
            // The argument is converted to a Maybe on assignment, and this instance is changed in
            // place, so chained calls all act on the same object.
            BaseEquipment = baseEqmnt;
            return this;
        }

        public SystemToImport WithClassification(ClassificationEntry classification)
        {
            Classification = classification;
            return this;
        }

        public string Description
        {
            get
            {
                // Puts the planned description before the modelled one, joined by " <-> ". For
                // example, planned "Pump A" and modelled "Pump B" give "Pump A <-> Pump B".
                // Without a planned system only the modelled description remains.
                return Content.Yield()
                              .Select(x => x.Planned)
                              .IgnoreNulls()
                              .Select(plannedSystem => $"{plannedSystem.Description} <-> ")
                              .DefaultIfEmpty(string.Empty)
                              .Single() +
                       Content.Modelled.Description;
            }
        }

        public bool SystemInDbExists => Content.HasPlanned();

        public string SystemInDbDescription
        {
            get
            {
                // Unlike Description, an empty planned system is filtered out here and gives an
                // empty string.
                return Content.Yield()
                              .IgnoreNulls()
                              .Select(x => x.Planned)
                              .IgnoreNulls()
                              .Where(x => !x.IsEmpty())
                              .Select(x => x.Description)
                              .DefaultIfEmpty(string.Empty)
                              .Single();
            }
        }

        /// <summary>
        /// The planned id value is converted to an int only when a planned system exists. Otherwise
        /// the result is Nothing.
        /// </summary>
        public Maybe<int> SystemInDbId => 
            SystemInDbExists
            ? Convert.ToInt32(Content.Planned.Id.Value)
            : Maybe<int>.Nothing;

        /// <summary>
        /// Returns the planned id as it is, without converting it or skipping empty ids. The result
        /// is Nothing only when there is no planned system.
        /// </summary>
        public Maybe<PlannedSystemId> SystemInDbIdMaybe => Content.Yield()
                                                                 .IgnoreNulls()
                                                                 .Select(x => x.Planned)
                                                                 .IgnoreNulls()
                                                                 .Select(x => Maybe.AThing(x.Id))
                                                                 .DefaultIfEmpty(Maybe<PlannedSystemId>.Nothing)
                                                                 .First();

        public string SystemInModelId => Content.Modelled.Id.Value;

        /// <summary>
        /// With no base equipment, the Else fallback makes this false.
        /// </summary>
        public bool SystemComponentInDbExists => BaseEquipment.Take(x => x.OccurrenceInDbExists).Else(() => false);

        public string SystemComponentInDbDescription
        {
            get
            {
                // The description comes from the first non-empty planned occurrence among the base
                // equipment's instances. With none, or with no base equipment, it is an empty
                // string.
                return BaseEquipment.Take(bc =>
                {
                    return bc.Instances.GetPlannedOccurrences()
                             .Where(x => !x.IsEmpty())
                             .Select(x => x.Description)
                             .DefaultIfEmpty(string.Empty)
                             .First();
                }).Else(() => string.Empty);
            }
        }

        public bool SystemComponentOnSystemInDbIsSetDifferently
        {
            get
            {
                // There are three cases. No stored component on the planned system gives false. A
                // stored component whose base equipment has no modelled instance gives true.
                // Otherwise the result is false only when the base equipment's stored occurrence
                // exists and its id equals the stored component's id: ids 12 and 12 give false, 12
                // and 15 give true.
                if (SystemComponentOnSystemInDbIsSet)
                {
                    if (SystemComponentInModelExists)
                    {
                        return
                            !BaseEquipment.Take(
                                              bc => bc.OccurrenceInDbExists &&
                                                    EqualityComparer<int>.Default.Equals((int) bc.OccurrenceInDbId.Value, 
                                                                                         (int) SystemComponentOnSystemInDbId.Value))
                                          .Else(() => false);
                    }
                    return true;
                }
                return false;
            }
        }

        private Maybe<Occurrence> SystemComponentOnSystemInDb
        {
            get
            {
                // Calls GetByID on the manager on every read, skipping null or empty ids, and
                // takes the SystemComponent of the system it finds. SingleOrDefault gives null
                // when nothing is found, which becomes Nothing below. Each property built on this
                // triggers its own lookup.
                Occurrence maybe = Content.Yield()
                                          .IgnoreNulls()
                                          .Select(x => x.Planned)
                                          .IgnoreNulls()
                                          .Select(x => x.Id)
                                          .IgnoreNulls()
                                          .Where(x => !x.IsEmpty())
                                          .Select(x => systemsManager.GetByID(x))
                                          .IgnoreNulls()
                                          .Select(x => x.SystemComponent)
                                          .IgnoreNulls()
                                          .SingleOrDefault();
                if (maybe == null) return Maybe<Occurrence>.Nothing;
                return maybe;
            }
        }

        public bool SystemComponentOnSystemInDbIsSet => SystemComponentOnSystemInDb.HasValue;

        private Maybe<int> SystemComponentOnSystemInDbId
        {
            get
            {
                Maybe<Occurrence> systemComponent = SystemComponentOnSystemInDb;
                if (!systemComponent.HasValue) return Maybe<int>.Nothing;
                // The component id is wrapped as a Maybe for the id comparison in
                // SystemComponentOnSystemInDbIsSetDifferently.
                return Maybe.AThing(systemComponent.Value.Id);
            }
        }

        public string SystemComponentOnSystemInDbDescription
        {
            get
            {
                Maybe<Occurrence> systemComponent = SystemComponentOnSystemInDb;
                if (!systemComponent.HasValue) return notDefined;
                // The stored component is shown by its Label, not its Description.
                return systemComponent.Value.Label;
            }
        }

        /// <summary>
        /// True only when base equipment exists and has at least one modelled instance id.
        /// </summary>
        public bool SystemComponentInModelExists => BaseEquipment.Take(x => x.InstanceInModelIds.Any()).Else(() => false);

        public Maybe<ModelledInstanceId> SystemComponentInModelId
        {
            get
            {
                Maybe<ModelledInstanceId> res = BaseEquipment
                                                    .Take(bc =>
                {
                    // Returns the first non-empty modelled instance id. With none, or with no base
                    // equipment, the result is Nothing.
                    return bc.Instances.GetModelledInstances()
                             .Select(x => x.Id)
                             .Where(x => !x.IsEmpty())
                             .Select(x => Maybe.AThing(x))
                             .DefaultIfEmpty(Maybe<ModelledInstanceId>.Nothing)
                             .First();
                }).Else(() => Maybe<ModelledInstanceId>.Nothing);
                return res;
            }
        }
    }
}
