/*
 * Excel import view model for products. The import behaviour comes from
 * ImportEntityFromExcelViewModelBase<Product>; this class only forwards its dependencies and
 * supplies the product-specific label text.
 */
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import;
using Integration.Concepts.Import.ProductImporter;
using Integration.Office;
using Integration.Office.Import;
using Languages;

namespace Desktop.Common.Products
{
	public class ImportProductFromExcelViewModel : ImportEntityFromExcelViewModelBase<Product>
	{
		/// <summary>
		/// Every dependency is passed to the base constructor in the same order, with no
		/// product-specific handling added here.
		/// </summary>
		public ImportProductFromExcelViewModel(IItemPropertyMapperFactory itemPropertyMapperFactory, IOpenFileDialogService openFileDialogService, IProgressDialogService progressDialogService, IMessageBoxService messageBoxService, IShowTextFileService showTextFileService, IImporterService<Product> importerService,
			ProductConfigurationBuilder configurationBuilder, IExcelAttributeProvider attributeProvider, Mediator scope, ICreateNewItemFactory createNewItemFactory, ISqlExecuter sqlExecuter, IWrapperForExcel wrapperForExcel)
			: base(itemPropertyMapperFactory, openFileDialogService, progressDialogService, messageBoxService, showTextFileService, importerService, configurationBuilder, attributeProvider, scope, createNewItemFactory, sqlExecuter, wrapperForExcel)
		{
		}

		/// <summary>
		/// The label is built from two localized strings joined by one space, so its word order
		/// follows the two language entries and is not translated as a single phrase.
		/// </summary>
		public override string IdentificationOptionForEntityLabel
		{
			get { return Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR") + " " + Language.GetLang("LANG_PRODUCT"); }
		}
	}
}
