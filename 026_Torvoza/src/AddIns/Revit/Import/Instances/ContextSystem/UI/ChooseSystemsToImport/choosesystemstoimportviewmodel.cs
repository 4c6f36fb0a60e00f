/*
 * Backs the dialog where the user picks which systems to import. On init it rebuilds the row list
 * from the data model. Each root node becomes a component row, or a row without a base component
 * where a classification or base component can be chosen, and each system gets its own row. Every
 * row event that can change the selection re-queries the import command, which is enabled while
 * any system is checked. Import and cancel only set the dialog result and close; the caller reads
 * the chosen state afterwards.
 */
using AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories;
using Desktop.Common.Registry;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.View;
using System.Collections.ObjectModel;
using System.Linq;
using Infrastructure.Extensions;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    public class ChooseSystemsToImportViewModel : ViewModelBase
    {
        private readonly ChooseSystemsToImportDataModel dataModel;

        private DelegateCommand cmdImport;

        private DelegateCommand cmdCancel;

        private readonly string dialogTitle;

        public ChooseSystemsToImportViewModel(
            ChooseSystemsToImportDataModel dataModel,
            IInjectionFactory<IColumnBuilder<Occurrence>> occurrenceColumnBuilderFactory,
            IRevitCommandData data,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IListExporter listExporter)
        {
            this.dialogTitle = Languages.Language.GetLang("LANG_CHOOSE_SYSTEMS_TO_BE_IMPORTED");

            this.dataModel = dataModel;
            this.data = data;
            this.LstInModelComponents = new ObservableCollection<SystemAggregateVM>();

            // The data model is read when the view initializes, not here, so it must be filled
            // before the dialog is shown. Clearing first keeps a repeated init from duplicating
            // rows.
            this.OnInit += () =>
            {
                this.LstInModelComponents.Clear();
                this.dataModel.RootNodes.ForEach(component =>
                {
                    var componentVM = component.BaseCmpMaybe
                        .Take(x => (SystemAggregateVM)new InModelComponentVM(x))
                        .Else(() =>
                        {
                            var noBaseCompVM = new NoBaseComponentVM(
                                component,
                                occurrenceColumnBuilderFactory,
                                itemPropertyMapperFactory,
                                listExporter);
                            // Choosing a classification or base component on such a row also
                            // re-evaluates whether import is enabled.
                            noBaseCompVM.ClassificationSelected += x => this.CmdImport.RaiseCanExecuteChanged();
                            noBaseCompVM.BaseComponentSelected += x => this.CmdImport.RaiseCanExecuteChanged();
                            return noBaseCompVM;
                        });

                    componentVM.SelectionChanged += vm => this.CmdImport.RaiseCanExecuteChanged();                   
                    component.Systems.ForEach(system => componentVM.AddSystem(new InModelSystemVM(system)));

                    this.LstInModelComponents.Add(componentVM);
                });
            };
        }

        public string DialogTitle
        {
            get { return this.dialogTitle; }
        }

        public bool TraversePhysicalConnections
        {
            // Read from and written to the registry on every access, so the setting persists
            // across dialogs without a backing field.
            get { return Registry.ReadBooleanDefaultTrue(Registry.Key.ImportSystemTraverseConnectors); }
            set { Registry.WriteBoolean(Registry.Key.ImportSystemTraverseConnectors, value); }
        }

        public ObservableCollection<SystemAggregateVM> LstInModelComponents { get; }

        public DelegateCommand CmdImport
        {
            get
            {
                // Created lazily on first access and then reused, so RaiseCanExecuteChanged
                // reaches the same instance the view binds to.
                return this.cmdImport ?? (this.cmdImport = new DelegateCommand(
                    o => ExecuteCmdImport(), o => this.CanExecuteCmdImport));
            }
        }

        public DelegateCommand CmdCancel
        {
            get
            {
                return this.cmdCancel ?? (this.cmdCancel = new DelegateCommand(
                    o => ExecuteCmdCancel()));
            }
        }

        private readonly IRevitCommandData data;

        private DelegateCommand cmdCategories;

        public DelegateCommand CategoriesCommand
        {
            get
            {
                return this.cmdCategories ?? (this.cmdCategories = new DelegateCommand(
                    o =>
                    {
                        // Opens a modal category selector over the same command data; its result
                        // is not read here.
                        var context = new ChooseCategoriesToImportViewModel(this.data);
                        var dlg = new MultipleSelectorWindow();
                        DialogHelper.ShowDialog(dlg, context, true);
                    }));
            }
        }

        public bool CanExecuteCmdImport
        {
            // False when the list is empty or no system row is checked.
            get { return this.LstInModelComponents.Any(baseCmp => baseCmp.LstSystems.Any(s => s.IsChecked)); }
        }

        private void ExecuteCmdImport()
        {
            // Setting DialogResult before Close lets the caller tell import from cancel.
            base.DialogResult = true;
            base.Close();
        }

        private void ExecuteCmdCancel()
        {
            base.DialogResult = false;
            base.Close();
        }
    }
}
