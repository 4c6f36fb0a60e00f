/*
 * Displays a multi-select dialog with a dropdown of untyped options. With no options it stops
 * after an information message. Otherwise it computes the dropdown default, creates a new view
 * model, builds a DialogConfiguration from the base-class helpers and the caller's default
 * selection, configures the view model and shows it modally. The dropdown default is passed on as
 * object without a cast, and for RoomTemplate entities a string default can be replaced by a
 * localized text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Search;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class MultiSelectDropdownObjectDialogFactory<TEntity> 
        : MultiSelectDropdownDialogFactoryBase<TEntity, MultiSelectDropdownDialogConfiguration<TEntity>>
        where TEntity : DbParametricItem, new()
    {
        private readonly IInjectionFactory<MultiSelectionDropdownDialogViewModel<TEntity>> selectionDialogFactory;
        private readonly IMessageBoxService messageBoxService;

        public MultiSelectDropdownObjectDialogFactory(
            IDbItemBuilderFactory mapperBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IInjectionFactory<MultiSelectionDropdownDialogViewModel<TEntity>> selectionDialogFactory,
            IInjectionFactory<IDialogHelper> dialogHelper,
            IInjectionFactory<MultiSelectionViewModel<TEntity>> viewModelFactory, 
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory, 
            IInjectionFactory<IListExporter> listExporterFactory, 
            ISearchTermToDbFilterConverter searchTermToDbFilterConverter,
            IMessageBoxService messageBoxService)
            : base(mapperBuilderFactory, propertyMapperFactory, viewModelFactory, 
                   columnBuilderFactory, listExporterFactory, searchTermToDbFilterConverter,
                dialogHelper)
        {
            this.selectionDialogFactory = selectionDialogFactory;
            this.messageBoxService = messageBoxService;
        }

        public override void ConfigureAndDisplayDialog(MultiSelectDropdownDialogConfiguration<TEntity> config)
        {
            // No view model is created without options: the user only sees the no-entity message,
            // and OnOkCallback is not called.
            if (config.DropdownConfiguration.AllOptions.IsNullOrEmpty())
            {
                messageBoxService.Inform(CreateNoDropdownOptionsMessage(config.DropdownConfiguration.Label), Language.GetLang("LANG_NO_EXISTING_FILTER"));
                return;
            }
            // This is worked out before the view model is created; the configured DefaultOption is passed as
            // the fallback, or the first option when none is configured.
            var defaultDropdownSelection = GetDefaultDropdownSelection(config.DefaultSelection.ToList(), config.DropdownConfiguration.DefaultOption ?? config.DropdownConfiguration.AllOptions.FirstOrDefault());
            var viewModel = selectionDialogFactory.Create();

            // The true argument turns on MultiSelectionInSelectionView; DefaultSelection is
            // enumerated again here, after the ToList call above.
            var dialogConfig = new Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown.DialogConfiguration<TEntity>(
                CreateRightSideParameters(config.RightSideConfiguration), config.DefaultSelection, true, CreateSelectors(config), config.Title);
            viewModel.Configure(
                dialogConfig, 
                config.OnOkCallback, 
                config.DropdownConfiguration.AllOptions.ToList(), 
                config.DropdownConfiguration.Label, 
                defaultDropdownSelection, 
                config.DropdownConfiguration.DisplayMemberPath,
                config.DropdownConfiguration.GetContextFilterForOption,
                list => list.Any()
                );
            DialogHelper.Create().ShowModal((Window)viewModel.View);
        }

        /// <summary>
        /// Chooses the dropdown value to show. It returns the localized LANG_ANY text only when
        /// entities are preselected, TEntity is RoomTemplate and the fallback is a string; in every
        /// other case it returns the fallback unchanged. For example, a RoomTemplate dialog with
        /// two preselected templates and a string fallback shows the LANG_ANY text, while the same
        /// dialog with nothing preselected keeps the string fallback.
        /// </summary>
        private object GetDefaultDropdownSelection(IList<TEntity> defaultSelection, object defaultType)
        {
            if (!defaultSelection.IsNullOrEmpty())
            {
                if (typeof(TEntity) == typeof(RoomTemplate) && defaultType is string)
                {
                    return Language.GetLang("LANG_ANY");
                }
                return defaultType;
            }
            return defaultType;
        }
    }
}
