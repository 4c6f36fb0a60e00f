/*
 * Builds and shows a modal property dialog for entering a new firm. It creates an unsaved Firm,
 * wires a properties provider, a group factory and a data provider with a localized title, and
 * loads the dialog's view model with a validator requiring a non-blank name. The method returns
 * the dialog's outcome. The new firm is always handed out through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using SYVARO.PropertyPane.Provider.DbParametricItem;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace SYVARO.Firms.Services
{
    public class CreateFirmDialogService : ICreateFirmDialogService
    {
        private readonly Window dialogOwner;

        public CreateFirmDialogService(Window dialogOwner)
        {
            this.dialogOwner = dialogOwner;
        }

        public bool InitiateCreating(out Firm created)
        {
            // Set before the dialog is shown, so the caller gets the instance whatever the dialog
            // returns.
            created = new Firm();

            // The provider uses the global Mediator.Instance, since this service is given only a
            // window and no scope.
            FirmDisplayablePropertiesProvider propertiesProvider = new FirmDisplayablePropertiesProvider(Mediator.Instance, created);
            Func<ItemPropertyMapper<Firm>, IDisplayablePropertiesGroupCollection> groupsFactory =
                mapper => DisplayablePropertiesGroupCollection.CreateFromDefinitions(propertiesProvider.GetAttributesForPropertyPane(mapper));

            var dataProvider = new SimpleDialogDataProvider<Firm>(created, propertiesProvider, groupsFactory, new SqlExecuter())
            {
                Title = Language.GetLang("LANG_NEW_FIRM")
            };

            var dialog = new PropertyDialog();
            var dialogViewModel = (PropertyDialogViewModel)dialog.DataContext;

            // Name is the only required property; null, empty or whitespace-only input like "  "
            // fails the check.
            Func<ItemPropertyMapper<Firm>, Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>> requiredProperties =
                mapper => new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
                {
                    { mapper.GetProperty(x => x.Name), propertyVM => !string.IsNullOrWhiteSpace((string)propertyVM.Value) }
                };

            dialogViewModel.Load(dataProvider, new PropertyValidator<Firm>(requiredProperties));

            return new WpfUtilWrapper(dialogOwner).ShowDialog(dialog, dialogViewModel);
        }
    }
}
