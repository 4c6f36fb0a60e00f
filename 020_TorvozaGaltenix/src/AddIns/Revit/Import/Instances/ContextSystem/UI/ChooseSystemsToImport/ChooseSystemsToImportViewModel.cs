/*
 * Drives the dialog where the user picks which systems to import. On init it builds one view-model
 * per root aggregate of the data model and fills each with that aggregate's systems. Aggregates
 * with a base component get a component view-model; the others get a no-base-component view-model.
 * Selection, classification and base-component changes all re-raise CanExecute on the import
 * command, which is enabled only while some system is checked. Import and cancel set DialogResult
 * to true or false and close; a categories command opens a separate dialog over the same command
 * data.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Infrastructure;
using AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Syntax;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Domain;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.View;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    public class ChooseSystemsToImportViewModel : ViewModelBase
    {
        private readonly ChooseSystemsToImportDataModel dataModel;
        private DelegateCommand cmdImport;

        private DelegateCommand cmdCancel;
        /// <summary>
        /// Resolved once in the constructor from the language key.
        /// </summary>
        private readonly string dialogTitle;
        private readonly IRevitCommandData data;
        private DelegateCommand cmdCategories;

        public ChooseSystemsToImportViewModel(ChooseSystemsToImportDataModel dataModel, IInjectionFactory<IColumnBuilder<Occurrence>> occurrenceColumnBuilderFactory, IRevitCommandData data)
        {
            this.dialogTitle = Language.GetLang("LANG_CHOOSE_SYSTEMS_TO_BE_IMPORTED");
            this.dataModel = dataModel;
            this.data = data;
            LstInModelComponents = new ObservableCollection<SystemAggregateVM>();
            OnInit += () =>
                      {
                          // Cleared first so that running the init handler again replaces the
                          // items rather than appending to them.
                          LstInModelComponents.Clear();
                          dataModel.RootNodes.ForEach(component =>
                                                      {
                                                          SystemAggregateVM componentVM = component.BaseCmpMaybe
                                                              .Take(x => new InModelComponentVM(x))
                                                              .Else(() =>
                                                                    {
                                                                        // Only aggregates without a base component let the
                                                                        // user pick a classification or base component, so
                                                                        // only these raise the two extra events that
                                                                        // re-check the import command.
                                                                        var vm = new NoBaseComponentVM(component, occurrenceColumnBuilderFactory);
                                                                        vm.ClassificationSelected +=
                                                                                x => this.CmdImport.RaiseCanExecuteChanged();
                                                                        vm.BaseComponentSelected +=
                                                                                x => this.CmdImport.RaiseCanExecuteChanged();
                                                                        return vm;
                                                                    });
                                                          componentVM.SelectionChanged += vm => this.CmdImport.RaiseCanExecuteChanged();
                                                          component.Systems.ForEach(system => componentVM.AddSystem(new InModelSystemVM(system)));
                                                          LstInModelComponents.Add(componentVM);
                                                      });
                      };
        }

        public string DialogTitle
        {
            get { return dialogTitle; }
        }

        /// <summary>
        /// Not cached: each get reads the registry key and each set writes it directly.
        /// </summary>
        public bool TraversePhysicalConnections
        {
            get { return Registry.ReadBooleanDefaultTrue(Registry.Key.ImportSystem_TraverseConnectors); }
            set { Registry.WriteBoolean(Registry.Key.ImportSystem_TraverseConnectors, value); }
        }

        public ObservableCollection<SystemAggregateVM> LstInModelComponents { get; }

        public DelegateCommand CmdImport
        {
            get
            {
                // Created on first access and then cached, so the handlers wired in OnInit and the
                // view's binding use the same command instance.
                return cmdImport ?? (cmdImport = new DelegateCommand(
                    o =>
                    {
                        ExecuteCmdImport();
                    },
                    o => CanExecuteCmdImport));
            }
        }

        public DelegateCommand CmdCancel
        {
            get
            {
                return cmdCancel ?? (cmdCancel = new DelegateCommand(
                    o =>
                    {
                        ExecuteCmdCancel();
                    }));
            }
        }

        #region CategoriesCommand

        public DelegateCommand CategoriesCommand
        {
            get
            {
                return this.cmdCategories ?? (this.cmdCategories = new DelegateCommand(
                    o =>
                    {
                        var viewModel = new ChooseCategoriesToImportViewModel(data);
                        DialogHelper.ShowDialog(new MultipleSelectorWindow(), viewModel, true);
                    }));
            }
        }

        #endregion

        /// <summary>
        /// Example: with one component that has no checked systems and another with a single
        /// checked system, this gives true. With nothing checked anywhere, Import stays disabled.
        /// </summary>
        public bool CanExecuteCmdImport
        {
            get
            {
                return LstInModelComponents.Any(baseCmp =>
                                                baseCmp.LstSystems.Any(s => s.IsChecked)
                            );
            }
        }

        private void ExecuteCmdImport()
        {
            // DialogResult is set before Close so the caller can tell Import from Cancel.
            this.DialogResult = true;
            Close();
        }

        private void ExecuteCmdCancel()
        {
            this.DialogResult = false;
            Close();
        }
    }
}
