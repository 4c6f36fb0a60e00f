/*
 * Specializes the generic Excel import view model for firm contacts. It passes the contact
 * importer service and the contact configuration builder, together with the shared dependencies,
 * to the base class. Besides the localized identification label, it installs a contact-specific
 * validator for items about to be saved, which the company variant does not do.
 */
using Domain;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import;
using Integration.Concepts.Import.ContactImporter;
using Integration.Concepts.Import.Validators;
using Integration.Office;
using Integration.Office.Import;
using Languages;

namespace Desktop.Common.Firms.Import
{
    public class ImportContactFromExcelViewModel : ImportEntityFromExcelViewModelBase<FirmContact>
    {
        public ImportContactFromExcelViewModel(
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IOpenFileDialogService openFileDialogService,
            IProgressDialogService progressDialogService,
            IMessageBoxService messageBoxService,
            IShowTextFileService showTextFileService,
            IImporterService<FirmContact> importerService,
            ContactConfigurationBuilder configurationBuilder,
            IExcelAttributeProvider attributeProvider,
            Mediator scope,
            ICreateNewItemFactory createNewItemFactory,
            ISqlExecuter sqlExecuter,
            IWrapperForExcel wrapperForExcel) : base(itemPropertyMapperFactory, openFileDialogService, progressDialogService, messageBoxService, showTextFileService, importerService, configurationBuilder, attributeProvider, scope, createNewItemFactory, sqlExecuter, wrapperForExcel)
        {
            // This runs after the base constructor has finished, so it replaces any value the base
            // constructor assigned to ItemToSaveValidator.
            ItemToSaveValidator = new ContactToSaveValidator();
        }

        public override string IdentificationOptionForEntityLabel
        {
            // Built the same way as the company label, but ends with the localized word for
            // contact.
            get { return Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR") + " " + Language.GetLang("LANG_CONTACT"); }
        }
    }
}
