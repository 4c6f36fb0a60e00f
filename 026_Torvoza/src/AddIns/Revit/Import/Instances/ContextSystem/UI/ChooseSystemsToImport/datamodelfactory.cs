/*
 * Builds the data model for the system import dialog from the elements selected in the model. Base
 * components selected in the model are added first, together with all their systems. Then each
 * system selected in the model is added with the classification and system component found through
 * its link to a planned system. That lookup runs from the system's UniqueId to modelled system
 * ids, to system links, to the planned system. The planned system's classification is then loaded
 * through the mapper and builder set up in the constructor.
 */
using AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Integration.Import;
using Integration.Import.Services;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.ExternalCommands;
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Occurrence = Domain.Occurrence;

using DI = Frontend.Infrastructure.DI;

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
            // Both repositories come from the global container; the link provider shares them with
            // the two managers.
            var plannedSystemsRepository = DI.Container.Instance.Get<IPlannedSystemsRepository<PlannedSystemContainer>>();
            var modelledSystemsRepository = DI.Container.Instance.Get<IModelledSystemsRepository<IModelledSystemContainer>>();

            this.plannedSystemManager = new PlannedSystemsManager(plannedSystemsRepository);
            this.modelledSystemManager = new ModelledSystemsManager(modelledSystemsRepository);
            this.linkedSystemsProvider = new LinkedSystemsProvider(
                modelledSystemsRepository, 
                plannedSystemsRepository);
            this.mapper = LegacyItemPropertyMapperFactory.Create<Domain.System>();
            // The builder runs its queries through an executer set to ErrorHandling.Throw and is
            // bound to the current project.
            var sqlExecuter = new SqlExecuter(ErrorHandling.Throw);
            builder = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(),
                sqlExecuter, ProjectBase.CurrentInstance);
        }

        public ChooseSystemsToImportDataModel GetSelectedBaseComponents(
            IEnumerable<BaseEquipmentWithClassificationWithSystemsContainer> selectedComponents)
        {
            // The input is enumerated twice below, once per pass.
            selectedComponents = selectedComponents.EnumeratedAndVerified(nameof(selectedComponents));

            var dataModel = new ChooseSystemsToImportDataModel();

            // Only base components that are themselves selected; all their systems are passed,
            // selected or not, and get flags from their relation to the base component.
            var selectedBaseComponentsWithCommandedSystems = selectedComponents
                .Where(c => c.BaseEquipment.HasValue && c.BaseEquipment.Value.IsSelectedInModel);
            foreach (var baseComponentWithSystems in selectedBaseComponentsWithCommandedSystems)
            {
                dataModel.IncludeSelectedExplicitly(Tuple.Create<IAmInModelComponent, IEnumerable<IAmInModelSystem>>(
                    baseComponentWithSystems.BaseEquipment.Value.Occurrence,
                    baseComponentWithSystems.Systems.Select(s => s.System)));
            }

            // This pass runs after the first, so a selected system whose base component was
            // already added lands in that node. If the system itself was added there, it keeps the
            // flags from the first pass.
            var selectedSystems = selectedComponents.SelectMany(c => c.Systems
                .Where(s => s.IsSelectedInModel)
                .Select(s => s.System));
            foreach (var system in selectedSystems)
            {
                var systemClassification = GetSystemClassification(system);
                if (systemClassification != null)
                {
                    dataModel.IncludeSelectedExplicitly(
                        system,
                        systemClassification.Item1,
                        systemClassification.Item2);
                }
                else
                {
                    dataModel.IncludeSelectedExplicitly(
                        system, null, null);
                }
            }

            return dataModel;
        }

        private Tuple<ClassificationEntry, Occurrence> GetSystemClassification(IAmInModelSystem system)
        {
            // Resolves modelled system ids for this one system's UniqueId, then the system links
            // for them.
            var modelledSystemIds = this.modelledSystemManager.GetByExtIds(
                system.Yield().Select(s => s.UniqueId)).ToList();

            var systemLinks = this.linkedSystemsProvider.GetSystemLinks(
                modelledSystemIds.Select(x => x.Value));

            // Picks the first link whose modelled id equals this system's UniqueId; no link, or an
            // empty planned system, gives neither classification nor component.
            var plannedSystem = systemLinks
                .Where(x => x.Modelled.Id == (ModelledSystemId)system.UniqueId)
                .Select(x => x.Planned)
                .FirstOrDefault();

            if (plannedSystem == null || plannedSystem.IsEmpty())
            {
                return Tuple.Create<ClassificationEntry, Occurrence>(null, null);
            }

            // The planned system is fetched by id through the manager; if it is not found, the
            // result is again empty.
            var plannedSystemWithClassification = this.plannedSystemManager.GetByID(plannedSystem.Id);
            if (plannedSystemWithClassification == null)
            {
                return Tuple.Create<ClassificationEntry, Occurrence>(null, null);
            }

            // The type used is the first cached one that is a system, number-giving and item
            // classification; with none, only the planned system's component is returned.
            var systemClassificationType = ProjectBase.CurrentInstance.Cache
                .Items<ClassificationType>()
                .FirstOrDefault(t => t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);
            if (systemClassificationType == null)
            {
                return Tuple.Create<ClassificationEntry, Occurrence>(null,
                    plannedSystemWithClassification.SystemComponent);
            }

            var extraRelatedMapper = this.mapper.GetExtraRelatedMapper<ClassificationEntry>(systemClassificationType.Id);

            // Code, name and type of the classification entry are reloaded into the planned system
            // so GetValue below can read the entry.
            IList<AttributeDefinition> attrs = new List<AttributeDefinition>
            {
                extraRelatedMapper.GetProperty<string>(x => x.Code),
                extraRelatedMapper.GetProperty<string>(x => x.Name),
                extraRelatedMapper.GetProperty<ClassificationType>(x => x.ClassificationType)
            };
            this.builder.Reload(plannedSystemWithClassification, attrs);

            var systemClassificationDefinition = this.mapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(
                systemClassificationType.Id);

            // With a linked planned system and a matching type, the result pairs the stored entry
            // with the planned system's component.
            var systemClassification = (ClassificationEntry)plannedSystemWithClassification.GetValue(
                systemClassificationDefinition);
            return Tuple.Create(systemClassification, plannedSystemWithClassification.SystemComponent);
        }
    }
}
