/*
 * Opens a modal property dialog for entering a new firm and reports whether the user confirmed it.
 * On every call, a properties provider is taken from the factory and loaded with a new empty firm.
 * Its attribute list, which includes the parent-firm command attribute, becomes the dialog's
 * property groups. The only validation rule requires a firm name that is not blank, and the dialog
 * is owned by the window the injected delegate returns.
 */
using Desktop.Common.Firms.Providers;
using Desktop.Common.Property;
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using Infrastructure.Property.Model;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Frontend.Controls.WPF.Property;

namespace Desktop.Common.Firms.Services
{
    public class CreateFirmDialogService : ICreateFirmDialogService
    {
        public CreateFirmDialogService(
            GetMainWindow dialogOwner,
            ISqlExecuterWithParams executer,
            Func<FirmDisplayablePropertiesProvider> propertiesProvider)
        {
            this.dialogOwner = dialogOwner;
            this.executer = executer;
            this.propertiesProvider = propertiesProvider;
        }

        public bool InitiateCreating(out Firm created)
        {
            created = new Firm();
            // The factory is invoked on each call, so a dialog does not reuse a provider loaded by
            // an earlier one as long as the factory returns new instances.
            var provider = propertiesProvider();
            provider.Load(created);

            var dataProvider = new SimpleDialogDataProvider<Firm>
                (created, provider, mapper => DisplayablePropertiesGroupCollection.CreateFromDefinitions(provider.GetAttributesForPropertyPane(mapper)), executer)
            {
                Title = Language.GetLang("LANG_NEW_FIRM")
            };

            // Maps the Name definition to a check that rejects null, empty or whitespace-only
            // names, so a name of "   " fails validation.
            Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(IItemPropertyMapper<Firm> mapper)
            {
                var validateRules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>();
                validateRules.Add(mapper.GetProperty(x => x.Name),
                    propertyVm => !(string.IsNullOrWhiteSpace((string)propertyVm.Value)));
                return validateRules;
            }
            var dialog = new PropertyDialog();
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            viewModel.Load(dataProvider, new PropertyValidator<Firm>(ValidateRules));
            // The owner delegate is called only now, so the main window is looked up when the
            // dialog opens rather than when the service is constructed.
            var dialogHelper = new WpfUtilWrapper(dialogOwner());
            return dialogHelper.ShowDialog(dialog, viewModel);
        }

        private readonly GetMainWindow dialogOwner;
        private readonly ISqlExecuterWithParams executer;
        private readonly Func<FirmDisplayablePropertiesProvider> propertiesProvider;
    }
}
