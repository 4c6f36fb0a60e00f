/*
 * Adapts the shared occurrence-sync options view model to Revit. It gives the base class
 * Revit-prefixed registry keys and initial attribute configurations looked up through the plugin,
 * and it adds commands that open selection dialogs. Every lookup and dialog uses the same command
 * data passed to the constructor. Each configuration command shows a dialog filtered to one kind
 * of configuration and copies the chosen configuration afterwards. When nothing is chosen, it
 * shows an error and runs the failure callback the owner supplied.
 */
#region Namespaces

using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using Torvoza.Galtenix.Revit.Classes;

#endregion

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public sealed class SyncOccurrenceOptionsViewModel : Galtenix.Addins.OccurrenceSync.ViewModel.OptionsViewModelBase
    {
        /// <summary>
        /// onToogleOptions and ownerWindow go to the base class. data is kept for every dialog and
        /// configuration lookup. onInvalidOptionsSelected is run after the error message when a
        /// selection yields nothing.
        /// </summary>
        public SyncOccurrenceOptionsViewModel(Action<object> onToogleOptions, IRevitCommandData data, Action onInvalidOptionsSelected, MVVM.ViewModelBase ownerWindow)
            : base(onToogleOptions, ownerWindow)
        {
            this.data = data;
            onOptionsFailed = onInvalidOptionsSelected;
        }

        /// <summary>
        /// Reports every option of the mask as available, so the base class hides none of them.
        /// </summary>
        public override Galtenix.Addins.OccurrenceSync.ViewModel.OptionMask AvailableOptions { get { return Galtenix.Addins.OccurrenceSync.ViewModel.OptionMask.All; } }

        /// <summary>
        /// Uses the "revitplugin-" prefixed form of the shared key, so the Revit plugin's choices
        /// are stored under their own names.
        /// </summary>
        protected override Galtenix.Classes.Registry.IKey RegistryKeyHideSubFFE { get { return Galtenix.Classes.Registry.Key.FFEOptionsHideSubFFE.WithPrefix("revitplugin-"); } }

        protected override Galtenix.Classes.Registry.IKey RegistryKeyHideNotToBeModeled { get { return Galtenix.Classes.Registry.Key.FFEOptionsHideNotToBeModeled.WithPrefix("revitplugin-"); } }

        protected override Galtenix.Classes.Registry.IKey RegistryKeyArticleResponsibility { get { return Galtenix.Classes.Registry.Key.ArticleResponsibility.WithPrefix("revitplugin-"); } }

        /// <summary>
        /// Gets both the prefix and an "-occurrences" suffix, as does the link-matched key below.
        /// </summary>
        protected override Galtenix.Classes.Registry.IKey RegKeySynchronizeNotLinked { get { return Galtenix.Classes.Registry.Key.SynchronizeNotLinkedItems.WithPrefix("revitplugin-").WithSuffix("-occurrences"); } }

        protected override Galtenix.Classes.Registry.IKey RegKeyRandomMatching { get { return Galtenix.Classes.Registry.Key.MatchOccurrencesRandomly.WithPrefix("revitplugin-"); } }

        protected override Galtenix.Classes.Registry.IKey RegKeyLinkMatched { get { return Galtenix.Classes.Registry.Key.LinkMatchedItems.WithPrefix("revitplugin-").WithSuffix("-occurrences"); } }

        public override MVVM.DelegateCommand SelectUniqueRoomAttributeConfigurationCommand
        {
            get
            {
                // Built on first access and cached in the field, so every binding gets the same
                // command instance. The command is a RevitDelegateCommand rather than a plain
                // DelegateCommand.
                return selectUniqueRoomAttributeConfigurationCommand ?? (selectUniqueRoomAttributeConfigurationCommand = new RevitDelegateCommand(
                    o =>
                    {
                        var viewModel = new AttributeConfigurationSelectionViewModel(
                                data,
                                new AttributeConfigurationSelectionViewModel.Options
                                {
                                    ShowRoomAttributeConfigs = true
                                });
                        // The selection is read only after ShowDialog returns, from the same view
                        // model instance that was given to the dialog.
                        MVVM.DialogServiceBase.CommonDialogService.ShowDialog<Revit.Views.AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
                        // With no configuration chosen (for example none valid exists),
                        // SelectedRoomConfig keeps its previous value and the error path runs
                        // instead.
                        if (viewModel.RoomAttributeConfigs.SelectedConfiguration != null)
                            SelectedRoomConfig = viewModel.RoomAttributeConfigs.SelectedConfiguration.Configuration;
                        else
                            OnInvalidConfigurationSelected();
                    }));
            }
        }

        public override MVVM.DelegateCommand SelectArticleAttributeConfigurationCommand
        {
            get
            {
                // Same pattern as the room command, but it lists article configurations and fills
                // SelectedArticleConfig.
                return selectArticleAttributeConfigurationCommand ?? (selectArticleAttributeConfigurationCommand = new RevitDelegateCommand(
                    o =>
                    {
                        var viewModel = new AttributeConfigurationSelectionViewModel(
                                data,
                                new AttributeConfigurationSelectionViewModel.Options
                                {
                                    ShowArticleAttributeConfigs = true
                                });
                        MVVM.DialogServiceBase.CommonDialogService.ShowDialog<Revit.Views.AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
                        if (viewModel.ArticleAttributeConfigs.SelectedConfiguration != null)
                            SelectedArticleConfig = viewModel.ArticleAttributeConfigs.SelectedConfiguration.Configuration;
                        else
                            OnInvalidConfigurationSelected();
                    }));
            }
        }

        public override MVVM.DelegateCommand SelectInstanceAttributeConfigurationCommand
        {
            get
            {
                // Same pattern again, but it lists occurrence configurations and fills
                // SelectedInstanceConfig.
                return selectInstanceAttributeConfigurationCommand ?? (selectInstanceAttributeConfigurationCommand = new RevitDelegateCommand(
                    o =>
                    {
                        var viewModel = new AttributeConfigurationSelectionViewModel(
                                data,
                                new AttributeConfigurationSelectionViewModel.Options
                                {
                                    ShowOccurrenceAttributeConfigs = true
                                });
                        MVVM.DialogServiceBase.CommonDialogService.ShowDialog<Revit.Views.AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
                        if (viewModel.OccurrenceAttributeConfigs.SelectedConfiguration != null)
                            SelectedInstanceConfig = viewModel.OccurrenceAttributeConfigs.SelectedConfiguration.Configuration;
                        else
                            OnInvalidConfigurationSelected();
                    }));
            }
        }

        public override MVVM.DelegateCommand OpenCategoryDialogCommand
        {
            get
            {
                return openCategoryDialogCommand ?? (openCategoryDialogCommand = new RevitDelegateCommand(
                    o =>
                    {
                        // Opens the family-category selector on the shared command data. Nothing
                        // is read back here after the dialog closes.
                        var viewModel = new FamilyCategorySelectorViewModel(data);
                        MVVM.DialogServiceBase.CommonDialogService.ShowDialog<Galtenix.View.MultipleSelectorWindow>(OwnerViewModel, viewModel);
                    }));
            }
        }

        /// <summary>
        /// The starting room configuration comes from the plugin's current setting for this command
        /// data. The article and instance initializers below do the same for their kinds.
        /// </summary>
        protected override Galtenix.Addins.Classes.AttributeConfiguration InitializeRoomConfig()
        {
            return GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
        }

        protected override Galtenix.Addins.Classes.AttributeConfiguration InitializeArticleConfig()
        {
            return GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
        }

        protected override Galtenix.Addins.Classes.AttributeConfiguration InitializeInstanceConfig()
        {
            return GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(data);
        }

        private void SelectConfiguration(AttributeConfigurationSelectionViewModel.Options selectConfigOptions, out Galtenix.Addins.Classes.AttributeConfiguration selectedConfiguration)
        {
            var viewModel = new AttributeConfigurationSelectionViewModel(data, selectConfigOptions);
            MVVM.DialogServiceBase.CommonDialogService.ShowDialog<Revit.Views.AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
            selectedConfiguration = viewModel.ArticleAttributeConfigs.SelectedConfiguration.Configuration;
        }

        /// <summary>
        /// Shows a blocking-style error box owned by the owner view model, then runs the owner's
        /// failure callback so it can react to the missing configuration.
        /// </summary>
        private void OnInvalidConfigurationSelected()
        {
            MVVM.DialogServiceBase.CommonDialogService.ShowMessageBox(OwnerViewModel,
                "No valid attribute configuration found! Please make sure that at least one valid configuration exists.", "Error",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            onOptionsFailed.Invoke();
        }

        /// <summary>
        /// Supplied by the owner at construction and run only from OnInvalidConfigurationSelected.
        /// </summary>
        private readonly Action onOptionsFailed;
        /// <summary>
        /// Cache fields for the lazily created commands; each stays null until its property is
        /// first read.
        /// </summary>
        private MVVM.DelegateCommand selectUniqueRoomAttributeConfigurationCommand;
        private MVVM.DelegateCommand selectArticleAttributeConfigurationCommand;
        private MVVM.DelegateCommand selectInstanceAttributeConfigurationCommand;
        private MVVM.DelegateCommand openCategoryDialogCommand;
        /// <summary>
        /// Revit command data shared by all dialogs and configuration lookups in this class.
        /// </summary>
        private readonly IRevitCommandData data;
    }
}
