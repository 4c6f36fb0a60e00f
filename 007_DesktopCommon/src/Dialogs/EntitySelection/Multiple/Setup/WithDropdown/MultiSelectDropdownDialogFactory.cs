/*
 * Displays a multi-select dialog with a dropdown whose options are TEntityType entities.
 * ConfigureAndDisplayDialog first checks the dropdown options, and with none it shows an
 * information message built by the base class and stops. Otherwise it creates a new view model and
 * builds a DialogConfiguration from the right-side parameters and selectors made by base-class
 * helpers. It then configures the view model with that configuration and the dropdown settings and
 * shows the view modally.
 */
using System.Linq;
using System.Windows;
using Desktop.Common.Search;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Infrastructure.Extensions;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class MultiSelectDropdownDialogFactory<TEntity, TEntityType> 
        : MultiSelectDropdownDialogFactoryBase<TEntity, MultiSelectDropdownDialogConfiguration<TEntity>>
        where TEntity : DbParametricItem, new()
        where TEntityType : DbParametricItem, new()
    {
        /// <summary>
        /// Creates the dropdown dialog view model; the injected MultiSelectionViewModel factory
        /// goes to the base class instead.
        /// </summary>
        private readonly IInjectionFactory<MultiSelectionDropdownDialogViewModel<TEntity>> selectionDialogFactory;
        private readonly IMessageBoxService messageBoxService;

        public MultiSelectDropdownDialogFactory(
            IDbItemBuilderFactory mapperBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IInjectionFactory<MultiSelectionDropdownDialogViewModel<TEntity>> selectionDialogFactory,
            IInjectionFactory<IDialogHelper> dialogHelper,
            IInjectionFactory<MultiSelectionViewModel<TEntity>> viewModelFactory, 
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory, 
            IInjectionFactory<IListExporter> listExporterFactory,
            ISearchTermToDbFilterConverter searchTermToDbFilterConverter, 
            IMessageBoxService messageBoxService)
            : base(mapperBuilderFactory, propertyMapperFactory, viewModelFactory, columnBuilderFactory, 
                  listExporterFactory, searchTermToDbFilterConverter, dialogHelper)
        {
            this.selectionDialogFactory = selectionDialogFactory;
            this.messageBoxService = messageBoxService;
        }

        public override void ConfigureAndDisplayDialog(MultiSelectDropdownDialogConfiguration<TEntity> config)
        {
            // With no dropdown options the dialog is never created: the user sees the localized
            // no-entity message under a no-filter caption, and this method never calls
            // OnOkCallback.
            if (config.DropdownConfiguration.AllOptions.IsNullOrEmpty())
            {
                messageBoxService.Inform(CreateNoDropdownOptionsMessage(config.DropdownConfiguration.Label), Language.GetLang("LANG_NO_EXISTING_FILTER"));
                return;
            }
            var viewModel = selectionDialogFactory.Create();

            // The true argument sets MultiSelectionInSelectionView, and the DialogConfiguration
            // constructor copies the caller's default selection into a list.
            var dialogConfig = new Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown.DialogConfiguration<TEntity>(
                CreateRightSideParameters(config.RightSideConfiguration), config.DefaultSelection, true, CreateSelectors(config), config.Title);
            // DefaultOption is stored as object and is cast back to TEntityType inside this call;
            // null passes the cast, while a value of another type makes it throw.
            viewModel.Configure(
                dialogConfig, 
                config.OnOkCallback, 
                config.DropdownConfiguration.AllOptions.ToList(), 
                config.DropdownConfiguration.Label, 
                (TEntityType)config.DropdownConfiguration.DefaultOption, 
                config.DropdownConfiguration.DisplayMemberPath,
                config.DropdownConfiguration.GetContextFilterForOption,
                list => list.Any()
                );

            DialogHelper.Create().ShowModal((Window)viewModel.View);
        }
    }
}
