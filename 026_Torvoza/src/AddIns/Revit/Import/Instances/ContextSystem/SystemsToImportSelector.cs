/*
 * Shows a modal dialog that lists base components together with their systems and lets the user
 * tick what to import. After confirmation, it turns every root node with at least one ticked
 * system into a group for the hierarchy builder. Cancelling yields an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using DI = Frontend.Infrastructure.DI;

namespace AddIns.Revit.Import.Instances.ContextSystem {

    public class SystemsToImportSelector {
        private readonly IRevitCommandData data;
        private readonly IListExporter listExporter;
        private readonly UI.ChooseSystemsToImport.DataModelFactory dataModelFactory;
        private readonly IInjectionFactory<IColumnBuilder<Occurrence>> occurrenceColumnBuilder;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        public SystemsToImportSelector(
            IRevitCommandData data,
            IListExporter listExporter,
            IItemPropertyMapperFactory itemPropertyMapperFactory
        ) {
            this.data = data;
            this.listExporter = listExporter;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            dataModelFactory = new UI.ChooseSystemsToImport.DataModelFactory();
            // The column builder comes from the DI container rather than from the constructor.
            this.occurrenceColumnBuilder = DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Occurrence>>>();
        }

        public IEnumerable<ModelledSystemGroupWithBaseComponentWithClassification> ChooseFrom(
            IEnumerable<BaseEquipmentWithClassificationWithSystemsContainer> baseComponents
        ) {
            // The same data model is given to the view model; the dialog changes its ToBeImported
            // flags, and those flags are read after the dialog closes.
            var dataModel = dataModelFactory.GetSelectedBaseComponents(baseComponents);

            var vm = new UI.ChooseSystemsToImport.ChooseSystemsToImportViewModel(
                dataModel,
                occurrenceColumnBuilder,
                data,
                itemPropertyMapperFactory,
                listExporter
            );
            var dialog = new UI.ChooseSystemsToImport.ChooseSystemsToImportView();
            // A false result, for example when the dialog is cancelled, returns nothing to import.
            if (!DialogHelper.StaticShowModalDialog(dialog, vm)) {
                return Enumerable.Empty<ModelledSystemGroupWithBaseComponentWithClassification>();
            }
            // A root node with no ticked system is dropped, even when its base component is
            // ticked.
            return dataModel.RootNodes
                .Where(
                    rootNode => rootNode.Systems.Any(systemNode => systemNode.ToBeImported)
                )
                .Select(
                rootNode => new ModelledSystemGroupWithBaseComponentWithClassification {
                    PlannedBaseComponent = rootNode.BaseCmpPlannedMaybe,
                    ModelledBaseComponent = rootNode.BaseCmpMaybe
                        .If(x => x.ToBeImported)
                        .Take(x => x.Data),
                    ClassificationEntry = rootNode.ClassificationMaybe,
                    ModelledSystems = rootNode.Systems
                        .Where(systemNode => systemNode.ToBeImported)
                        .Select(systemNode => systemNode.Data)
                        .ToList()
                }
                ).ToList();
        }
    }
}
