/*
 * Builds the data model for the choose-systems dialog from what is selected in the model. The
 * constructor resolves the planned and modelled system repositories from the shared container. It
 * wraps them in managers, a link provider, a property mapper and a system mapper builder tied to
 * the current project. GetSelectedBaseComponents first adds each selected base equipment with all
 * of its systems. It then adds each individually selected system, with a classification and system
 * component looked up from the planned system linked to it. Flags set in the first pass stay in
 * force for systems that pass already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.DI;
using Domain;
using Galtenix.Components;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Classes;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Integration.Import;
using Integration.Import.Services;
using System.Linq.Expressions;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    public class DataModelFactory
    {
        private readonly ILinkedSystemsProvider linkedSystemsProvider;
        private readonly IPlannedSystemsManager plannedSystemManager;
        private readonly IModelledSystemsManager modelledSystemManager;
        private readonly IItemPropertyMapper<Domain.System> mapper;
        private readonly SystemMapperBuilder builder;

        public DataModelFactory()
        {
            IPlannedSystemsRepository<PlannedSystemContainer> plannedRepository = Container.Instance.Get<IPlannedSystemsRepository<PlannedSystemContainer>>();
            IModelledSystemsRepository<ModelledSystemContainer> modelledRepository = Container.Instance.Get<IModelledSystemsRepository<ModelledSystemContainer>>();

            plannedSystemManager = new PlannedSystemsManager(plannedRepository);
            modelledSystemManager = new ModelledSystemsManager(modelledRepository);
            this.linkedSystemsProvider = new LinkedSystemsProvider(modelledRepository, plannedRepository);

            mapper = ItemPropertyMapperFactory.Create<Domain.System>();
            // The SQL executer is created with ErrorHandling.Abort and is passed only to the
            // system mapper builder that reloads planned systems.
            Torvoza.Galtenix.Library.SqlExecuter sqlExecuter = new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.Abort);
            builder = new SystemMapperBuilder(
                DbItemMapperManager.GetInstance<Domain.System>(),
                sqlExecuter,
                ProjectBase.CurrentInstance);
        }

        public ChooseSystemsToImportDataModel GetSelectedBaseComponents(
            IEnumerable<BaseEquipmentWithClassificationWithSystemsContainer> selectedComponents)
        {
            // The sequence is enumerated twice below, once per pass, after going through
            // EnumeratedAndVerified.
            selectedComponents = selectedComponents.EnumeratedAndVerified("selectedComponents");
            var ret = new ChooseSystemsToImportDataModel();

            // Only entries whose base equipment is selected in the model qualify here; their
            // systems are added whether or not each one is selected itself.
            foreach (BaseEquipmentWithClassificationWithSystemsContainer item in selectedComponents.Where(c => c.BaseEquipment.HasValue && c.BaseEquipment.Value.IsSelectedInModel))
            {
                ret.IncludeSelectedExplicitly(
                    Tuple.Create(item.BaseEquipment.Value.Occurrence, item.Systems.Select(s => s.System)));
            }

            // Runs after the component pass, so a system already added there is found and left
            // unchanged by the single-system overload.
            foreach (IAmInModelSystem system in selectedComponents
                .SelectMany(c => c.Systems.Where(s => s.IsSelectedInModel).Select(s => s.System)))
            {
                Tuple<Domain.ClassificationEntry, Domain.Occurrence> classification = GetSystemClassification(system);
                if (classification != null)
                {
                    // When both tuple items are null, the overload behaves like the call without
                    // them and falls back to the system's own base component or an empty
                    // aggregate.
                    ret.IncludeSelectedExplicitly(system, systemClassification: classification.Item1, baseComponent: classification.Item2);
                }
                else
                {
                    ret.IncludeSelectedExplicitly(system);
                }
            }

            return ret;
        }

        /// <summary>
        /// Follows the modelled record for the system's UniqueId to its linked planned system and
        /// returns that planned system's classification entry and system component. A missing link,
        /// an empty planned system or a missing planned record gives two nulls.
        /// </summary>
        private Tuple<Domain.ClassificationEntry, Domain.Occurrence> GetSystemClassification(IAmInModelSystem system)
        {
            var matchingSystemIds = modelledSystemManager
                .GetByExtIds(
                    system
                        .Yield()
                        .Select(s => s.UniqueId))
                .ToList();
            IEnumerable<SystemModelledVsPlanned> matchings = linkedSystemsProvider.GetSystemLinks(
                matchingSystemIds.Select(x => x.Value));
            // Keeps the first link whose modelled Id equals the system's UniqueId.
            IPlannedSystem matchingPlannedSystem = matchings.Where(x => x.Modelled.Id == system.UniqueId)
                .Select(x => x.Planned).FirstOrDefault();
            if (matchingPlannedSystem == null || matchingPlannedSystem.IsEmpty())
                return Tuple.Create<ClassificationEntry, Domain.Occurrence>(null, null);

            Domain.System planned = plannedSystemManager.GetByID(matchingPlannedSystem.Id);
            if (planned == null)
                return Tuple.Create<ClassificationEntry, Domain.Occurrence>(null, null);
            
            // Takes the first cached classification type that is a system, number-giving and item
            // classification all at once. If there is none, only the system component is returned.
            ClassificationType systemClassificationType = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>()
                .FirstOrDefault(t => t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);
            if (systemClassificationType == null)
            {
                return Tuple.Create<ClassificationEntry, Domain.Occurrence>(null, planned.SystemComponent);
            }

            IRuntimeItemPropertyMapperExtra<ClassificationEntry> kindOfPlannedSystemMapper =
                mapper.GetExtraRelatedMapper<ClassificationEntry>(systemClassificationType.Id);
            var attrs = new List<AttributeDefinition>
            {
                kindOfPlannedSystemMapper.GetProperty(x => x.Code),
                kindOfPlannedSystemMapper.GetProperty(x => x.Name),
                kindOfPlannedSystemMapper.GetProperty(x => x.ClassificationType)
            };
            // Reload is given the planned system and the code, name and type attributes before
            // GetValue reads the related entry from it.
            builder.Reload(planned, attrs);

            DbRelationAttributeDefinition<ClassificationEntry> kindOfPlannedZoneDef =
                mapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(systemClassificationType.Id);
            // The as cast yields null when the stored value is not a ClassificationEntry.
            var kindOfPlannedZone = planned.GetValue(kindOfPlannedZoneDef) as ClassificationEntry;

            return Tuple.Create(kindOfPlannedZone, planned.SystemComponent);
        }
    }
}
