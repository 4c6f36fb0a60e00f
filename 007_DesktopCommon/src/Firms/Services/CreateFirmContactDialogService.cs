/*
 * Opens a modal property dialog for entering a new contact of a given firm. The contact is created
 * already linked to that firm and loaded into the injected contact properties provider. The
 * provider's filtered attribute list becomes the dialog's property groups. A validator rule
 * requires a first name that is not blank, and the method returns the dialog's result while
 * handing out the new contact through the out parameter.
 */
using Desktop.Common.Firms.Providers;
using Desktop.Common.Property;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using Infrastructure.Property.Model;
using Infrastructure.ORM.Property.Mapper;
using Frontend.Controls.WPF.Property;
using Languages;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Firms.Services
{
    public class CreateFirmContactDialogService : ICreateFirmContactDialogService
    {
        public CreateFirmContactDialogService(ISqlExecuterWithParams executer, FirmContactDisplayablePropertiesProvider provider)
        {
            this.executer = executer;
            propertiesProvider = provider;
        }

        public bool InitiateCreating(Firm firm, out FirmContact created)
        {
            // A null firm is rejected before anything is created, so on that path the method
            // throws and returns no contact.
            if (firm == null)
            {
                throw new ArgumentNullException("firm");
            }

            created = new FirmContact { Firm = firm };
            // The provider is a single injected instance, so each call loads it again with the new
            // contact.
            propertiesProvider.Load(created);

            var dataProvider = new SimpleDialogDataProvider<FirmContact>
                (created, propertiesProvider, mapper => DisplayablePropertiesGroupCollection.CreateFromDefinitions(propertiesProvider.GetAttributesForPropertyPane(mapper)), executer)
            {
                Title = Language.GetLang("LANG_NEW_FIRM_CONTACT")
            };

            // This local function is passed as the rule factory. It maps the FirstName definition
            // to a check that fails for null, empty or whitespace-only text, so a value of "  " is
            // rejected.
            Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(IItemPropertyMapper<FirmContact> mapper)
            {
                var validateRules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>();
                validateRules.Add(mapper.GetProperty(x => x.FirstName),
                    propertyVm => !(string.IsNullOrWhiteSpace((string)propertyVm.Value)));
                return validateRules;
            }

            var dialog = new PropertyDialog();
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            viewModel.Load(dataProvider, new PropertyValidator<FirmContact>(ValidateRules));

            // Unlike the firm dialog service, no owner window is passed to WpfUtilWrapper here.
            return new WpfUtilWrapper().ShowDialog(dialog, viewModel);
        }

        private readonly ISqlExecuterWithParams executer;
        private readonly FirmContactDisplayablePropertiesProvider propertiesProvider;
    }
}
