/*
 * Builds and shows a modal property dialog for entering a new contact of a given firm. It creates
 * an unsaved FirmContact bound to the firm and wires a properties provider, a group factory and a
 * data provider with a localized title. It then loads the dialog's view model with a validator
 * that requires a non-blank first name. The dialog's boolean outcome is returned, and the new
 * contact is always handed out through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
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
    public class CreateFirmContactDialogService : ICreateFirmContactDialogService
    {
        private readonly Window dialogOwner;

        public CreateFirmContactDialogService(Window dialogOwner)
        {
            this.dialogOwner = dialogOwner;
        }

        public bool InitiateCreating(Firm firm, out FirmContact created)
        {
            if (firm == null)
            {
                throw new ArgumentNullException("firm");
            }

            // Assigned before the dialog opens, so the caller receives this instance even when the
            // method returns false.
            created = new FirmContact {Firm = firm};

            FirmContactDisplayablePropertiesProvider propertiesProvider = new FirmContactDisplayablePropertiesProvider(created);
            Func<ItemPropertyMapper<FirmContact>, IDisplayablePropertiesGroupCollection> groupsFactory =
                mapper => DisplayablePropertiesGroupCollection.CreateFromDefinitions(propertiesProvider.GetAttributesForPropertyPane(mapper));

            var dataProvider = new SimpleDialogDataProvider<FirmContact>(created, propertiesProvider, groupsFactory, new SqlExecuter())
            {
                Title = Language.GetLang("LANG_NEW_FIRM_CONTACT")
            };

            var dialog = new PropertyDialog();
            // Relies on PropertyDialog's DataContext being a PropertyDialogViewModel; the cast
            // throws if it is anything else.
            var dialogViewModel = (PropertyDialogViewModel)dialog.DataContext;

            // Only FirstName is required; a null, empty or whitespace-only value such as "  "
            // fails the check.
            Func<ItemPropertyMapper<FirmContact>, Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>> requiredProperties =
                mapper => new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
                {
                    { mapper.GetProperty(x => x.FirstName), propertyVM => !string.IsNullOrWhiteSpace((string)propertyVM.Value) }
                };

            dialogViewModel.Load(dataProvider, new PropertyValidator<FirmContact>(requiredProperties));

            return new WpfUtilWrapper(dialogOwner).ShowDialog(dialog, dialogViewModel);
        }
    }
}
