/*
 * Sets up the sub-article form of the shared spreadsheet import. Every service goes straight to
 * the base class, and this class adds only the validator for items about to be saved and the label
 * for choosing how existing sub-articles are identified.
 */
using Domain;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import;
using Integration.Concepts.Import.ArticleImporter;
using Integration.Office;
using Integration.Office.Import;
using Languages;

namespace Desktop.Common.Articles.Import
{
    /// <summary>
    /// Imports or updates sub-articles (an article's parts with their quantities) from Excel
    /// through the shared base; each new sub-article is validated before it is saved.
    /// </summary>
    public class ImportSubArticleFromExcelViewModel : ImportEntityFromExcelViewModelBase<SubArticle>
    {
        public ImportSubArticleFromExcelViewModel(
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IOpenFileDialogService openFileDialogService,
            IProgressDialogService progressDialogService,
            IMessageBoxService messageBoxService,
            IShowTextFileService showTextFileService,
            IImporterService<SubArticle> importerService,
            SubArticleConfigurationBuilder configurationBuilder,
            IExcelAttributeProvider attributeProvider,
            Mediator scope,
            ICreateNewItemFactory createNewItemFactory,
            ISqlExecuter sqlExecuter,
            IWrapperForExcel wrapperForExcel) : base(itemPropertyMapperFactory, openFileDialogService, progressDialogService, messageBoxService, showTextFileService, importerService, configurationBuilder, attributeProvider, scope, createNewItemFactory, sqlExecuter, wrapperForExcel)
        {
            // The validator is set after the base constructor has finished, so it is in place
            // before any import runs but not while the base is being constructed.
            ItemToSaveValidator = new SubArticleToSaveValidator();
        }

        public override string IdentificationOptionForEntityLabel
        {
            // The label is two language strings joined by one space. It is rebuilt on every read,
            // so it follows the current language.
            get { return Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR") + " " + Language.GetLang("LANG_SUB_ARTICLE"); }
        }
    }
}
