/*
 * Specializes the generic Excel import view model for firms. It forwards all of its dependencies
 * unchanged to the base class, including the firm importer service and the company configuration
 * builder. The only thing it adds is the localized identification label. Unlike the contact
 * variant, it does not assign ItemToSaveValidator here.
 */
using Domain;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import;
using Integration.Concepts.Import.CompanyImporter;
using Integration.Office;
using Integration.Office.Import;
using Languages;

namespace Desktop.Common.Firms.Import
{
    public class ImportCompanyFromExcelViewModel : ImportEntityFromExcelViewModelBase<Firm>
    {
        public ImportCompanyFromExcelViewModel(
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IOpenFileDialogService openFileDialogService,
            IProgressDialogService progressDialogService,
            IMessageBoxService messageBoxService,
            IShowTextFileService showTextFileService,
            IImporterService<Firm> importerService,
            CompanyConfigurationBuilder configurationBuilder,
            IExcelAttributeProvider attributeProvider,
            Mediator scope,
            ICreateNewItemFactory createNewItemFactory,
            ISqlExecuter sqlExecuter,
            IWrapperForExcel wrapperForExcel) : base(itemPropertyMapperFactory, openFileDialogService, progressDialogService, messageBoxService, showTextFileService, importerService, configurationBuilder, attributeProvider, scope, createNewItemFactory, sqlExecuter, wrapperForExcel)
        {
        }

        public override string IdentificationOptionForEntityLabel
        {
            // Joins two localized strings with a single space: the identification-option prefix
            // followed by the word for company.
            get { return Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR") + " " + Language.GetLang("LANG_COMPANY"); }
        }
    }
}
