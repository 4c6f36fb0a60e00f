/*
 * Wraps a linked system for import, made of a modelled system and an optional planned counterpart
 * in the database, and exposes read-only views of it for display and comparison. These views cover
 * descriptions, ids, whether the planned system and its base equipment exist, and whether the
 * system component recorded on the planned system differs from the base equipment. Base equipment
 * and classification are attached afterwards through the fluent With methods. Until then the
 * base-equipment properties fall back to false, empty text or Nothing. The database-side component
 * is looked up through the injected systems manager each time it is read.
 */
using System;
using System.Linq;

using Domain;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Languages;
using IPlannedSystem = Integration.Components.IPlannedSystem;

namespace Integration.Import.InitialState
{
    public class SystemToImport : IDomainObject
    {
        private readonly IPlannedSystemsManager systemsManager;
        /// <summary>
        /// Localised placeholder loaded once at construction and shown by
        /// SystemComponentOnSystemInDbDescription when no component is found.
        /// </summary>
        private readonly string notDefined;   

        public SystemToImport( LinkedSystem content, IPlannedSystemsManager systemsManager )
        {
            this.systemsManager = systemsManager;

            Content = content;
            notDefined = Language.GetLang("LANG_NOT_DEFINED");
        }

        public Maybe< ComponentToImport > BaseEquipment { get; private set; } = Maybe<ComponentToImport>.Nothing;
        public Maybe< ClassificationEntry > Classification { get; private set; } = Maybe<ClassificationEntry>.Nothing;

        /// <summary>
        /// Mutates this instance and returns it so calls can be chained, for example new
        /// SystemToImport(...).WithBaseEquipment(c).WithClassification(e).
        /// </summary>
        public SystemToImport WithBaseEquipment( ComponentToImport baseEqmnt )
        {
            BaseEquipment = baseEqmnt;
            return this;
        }

        public SystemToImport WithClassification( ClassificationEntry classification )
        {
            Classification = classification;
            return this;
        }

        public LinkedSystem Content { get; private set; }

        /// <summary>
        /// Prefixes the planned description and an arrow only when a planned system is present:
        /// planned "Heating" with modelled "HTG-01" gives "Heating &lt;-&gt; HTG-01", and no
        /// planned system gives just "HTG-01". Single cannot throw, because the sequence starts
        /// from one item and DefaultIfEmpty supplies one when that item is filtered away.
        /// </summary>
        public string Description => Content.Planned
                                            .Yield()
                                            .Select( x => x )
                                            .IgnoreNulls()
                                            .Select( plannedSystem => $"{plannedSystem.Description} <-> " )
                                            .DefaultIfEmpty(string.Empty)
                                            .Single()
                                        + Content.Modelled.Description;
        #region IPlannedSystem Related

        public bool SystemInDbExists
        {
            get { return Content.HasPlanned(); }
        }

        /// <summary>
        /// Unlike Description, this also drops a planned system that reports IsEmpty, so both a
        /// missing and an empty planned system give an empty string.
        /// </summary>
        public string SystemInDbDescription => Content
                                                        .Yield()
                                                        .IgnoreNulls()
                                                        .Select( x => x.Planned )
                                                        .IgnoreNulls()
                                                        .Where( x => !x.IsEmpty() )
                                                        .Select( x => x.Description )
                                                        .DefaultIfEmpty(string.Empty)
                                                        .Single();

        /// <summary>
        /// HasPlanned is checked before Planned.Id is read, so the conversion runs only when a
        /// planned system is present.
        /// </summary>
        public Maybe< int > SystemInDbId => !SystemInDbExists
                                            ? Maybe<int>.Nothing
                                            : Maybe.AThing( Convert.ToInt32( Content.Planned.Id.Value ) );

        /// <summary>
        /// Unlike SystemInDbId, this keeps the typed id and does not filter on IsEmpty, so an empty
        /// planned system still yields AThing of its id.
        /// </summary>
        public Maybe< PlannedSystemId > SystemInDbIdMaybe => Content
                                                                    .Yield()
                                                                    .IgnoreNulls()
                                                                    .Select( x => x.Planned )
                                                                    .IgnoreNulls()
                                                                    .Select( x => Maybe.AThing(x.Id) )
                                                                    .DefaultIfEmpty(Maybe<PlannedSystemId>.Nothing)
                                                                    .First();

        #endregion IPlannedSystem Related
        #region IModelledSystem Related

        public string SystemInModelId
        {
            get { return Content.Modelled.Id.Value; }
        }

        #endregion IModelledSystem Related
        #region SystemComponent From Planned System Related

        /// <summary>
        /// Both component-in-DB properties read the base equipment attached by WithBaseEquipment,
        /// giving false or an empty string while none is attached.
        /// </summary>
        public bool SystemComponentInDbExists => BaseEquipment
                                                    .Take( x => x.OccurrenceInDbExists )
                                                    .Else( () => false );

        /// <summary>
        /// Takes the description of the first non-empty planned occurrence, and an empty string
        /// when there are none or all are empty.
        /// </summary>
        public string SystemComponentInDbDescription => BaseEquipment
                                                            .Take( bc => bc.Instances
                                                                            .GetPlannedOccurrences()
                                                                            .Select( x => x )
                                                                            .Where( x => !x.IsEmpty() )
                                                                            .Select( x => x.Description )
                                                                            .DefaultIfEmpty(string.Empty)
                                                                            .First() )
                                                            .Else( () => string.Empty );

        #endregion SystemComponent From Planned System Related

        #region SystemComponent From Model Related

        public bool SystemComponentInModelExists => BaseEquipment
                                                        .Take( x => x.InstanceInModelIds.Any() )
                                                        .Else( () => false );

        /// <summary>
        /// Returns the first non-empty modelled instance id, so several modelled instances still
        /// give a single value.
        /// </summary>
        public Maybe< ModelledInstanceId > SystemComponentInModelId => BaseEquipment
                                                                            .Take( bc => bc.Instances
                                                                                            .GetModelledInstances()
                                                                                            .Select( x => x.Id )
                                                                                            .Where( x => !x.IsEmpty() )
                                                                                            .Select( x => Maybe.AThing(x) )
                                                                                            .DefaultIfEmpty(Maybe<ModelledInstanceId>.Nothing)
                                                                                            .First() )
                                                                            .Else( () => Maybe<ModelledInstanceId>.Nothing );
        #endregion SystemComponent From Model Related

        #region SystemComponent From System In Planned DB Related

        /// <summary>
        /// Resolves the planned system id through systemsManager and reads its SystemComponent,
        /// dropping nulls at every step so that any missing link gives Nothing. Because this is a
        /// computed property, each read repeats the GetByID lookup.
        /// </summary>
        private Maybe< Domain.Occurrence > SystemComponentOnSystemInDb
        {
            get
            {
                var systemComponent = Content
                    .Yield()
                    .IgnoreNulls()
                    .Select( x => x.Planned )
                    .IgnoreNulls()
                    .Select( x => x.Id )
                    .IgnoreNulls()
                    .Where( x => !x.IsEmpty() )
                    .Select(x => systemsManager.GetByID(x) )
                    .IgnoreNulls()
                    .Select(x => x.SystemComponent )
                    .IgnoreNulls()
                    .SingleOrDefault();

                return systemComponent == null
                    ? Maybe<Domain.Occurrence>.Nothing
                    : Maybe.AThing( systemComponent );
            }
        }

        public bool SystemComponentOnSystemInDbIsSet => SystemComponentOnSystemInDb.HasValue;

        /// <summary>
        /// True only when the database system has a component and the base equipment does not point
        /// at that same occurrence. For example, DB component id 12 with base-equipment occurrence
        /// id 12 gives false, while id 15, a missing DB occurrence or no modelled instance gives
        /// true.
        /// </summary>
        public bool SystemComponentOnSystemInDbIsSetDifferently => SystemComponentOnSystemInDbIsSet
                                                                    && ( !SystemComponentInModelExists
                                                                         || !BaseEquipment
                                                                            .Take( bc =>
                                                                                        bc.OccurrenceInDbExists 
                                                                                        &&
                                                                                        bc.OccurrenceInDbId.Value == SystemComponentOnSystemInDbId.Value 
                                                                                 )
                                                                            .Else( () => false ) );

        /// <summary>
        /// Carries the Id of the resolved component; reading HasValue and then Value resolves the
        /// component twice.
        /// </summary>
        private Maybe< int > SystemComponentOnSystemInDbId => SystemComponentOnSystemInDb.HasValue 
                                                                ? Maybe.AThing(SystemComponentOnSystemInDb.Value.Id)
                                                                : Maybe<int>.Nothing;

        public string SystemComponentOnSystemInDbDescription => SystemComponentOnSystemInDb.HasValue 
                                                                ? SystemComponentOnSystemInDb.Value.Label
                                                                : notDefined;
        #endregion SystemComponent From System In Planned DB Related
    }
}
