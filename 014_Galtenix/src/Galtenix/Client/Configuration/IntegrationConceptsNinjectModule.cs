/*
 * Binds the import permission validators for each entity type and an Excel attribute provider for
 * each import view model. The validators are keyed by generic entity type, so each entity resolves
 * its own validator. Every IExcelAttributeProvider binding is limited to one exact view model
 * type, which lets seven providers share the interface without ambiguity.
 */
using Domain;
using Integration.Concepts;
using Integration.Concepts.Import;
using Integration.Concepts.Import.ArticleImporter;
using Integration.Concepts.Import.CompanyImporter;
using Integration.Concepts.Import.ContactImporter;
using Integration.Concepts.Import.OccurrenceImporter;
using Integration.Concepts.Import.ProductImporter;
using Integration.Concepts.Import.RoomLevelImporter;
using Integration.Concepts.Import.SystemImporter;
using Integration.Office;
using Ninject.Modules;
using Integration.Concepts.Import.Classifications;
using OccurrenceImportAttributesFactory = Integration.Concepts.Import.OccurrenceImporter.OccurrenceImportAttributesFactory;

namespace Galtenix.Client.Configuration
{
    public class IntegrationConceptsNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IPermissionRightsValidator<Firm>>().To<CompanyPermissionRightsValidator>();
            // WhenInjectedExactlyInto matches only that concrete class, so a subclass of the view
            // model, or any other consumer, finds no matching provider binding here.
            Bind<IExcelAttributeProvider>().To<CompanyImportAttributesFactory>().WhenInjectedExactlyInto<Desktop.Common.Firms.Import.ImportCompanyFromExcelViewModel>();

            Bind<IPermissionRightsValidator<FirmContact>>().To<ContactPermissionRightsValidator>();
            Bind<IExcelAttributeProvider>().To<ContactImportAttributesFactory>().WhenInjectedExactlyInto<Desktop.Common.Firms.Import.ImportContactFromExcelViewModel>();

            Bind<IPermissionRightsValidator<Occurrence>>().To<OccurrencePermissionRightsValidator>();
            Bind<IExcelAttributeProvider>().To<OccurrenceImportAttributesFactory>().WhenInjectedExactlyInto<Desktop.Common.Occurrences.Import.ImportOccurrenceFromExcelViewModel>();
            // The two occurrence import view models each get their own provider, so changing
            // either binding leaves the other view model unaffected.
            Bind<IExcelAttributeProvider>().To<OccurrenceByClassificationImportAttributesFactory>().WhenInjectedExactlyInto<Desktop.Common.Occurrences.Import.ImportOccurrenceFromExcelByClassificationNumberViewModel>();

            Bind<IPermissionRightsValidator<Product>>().To<ProductPermissionRightsValidator>();
            Bind<IExcelAttributeProvider>().To<ProductImportAttributesFactory>().WhenInjectedExactlyInto<Desktop.Common.Products.ImportProductFromExcelViewModel>();

            // System gets a validator here but no Excel provider binding.
            Bind<IPermissionRightsValidator<Domain.System>>().To<SystemPermissionRightsValidator>();

            Bind<IPermissionRightsValidator<SubArticle>>().To<SubArticlePermissionRightsValidator>();
            Bind<IExcelAttributeProvider>().To<SubArticleImportAttributesFactory>().WhenInjectedExactlyInto<Desktop.Common.Articles.Import.ImportSubArticleFromExcelViewModel>();

            Bind<IPermissionRightsValidator<RoomLevel>>().To<RoomLevelPermissionRightsValidator>();
            Bind<IExcelAttributeProvider>().To<RoomLevelImportAttributesFactory>().WhenInjectedExactlyInto<Desktop.Rooms.Import.ImportRoomLevelFromExcelViewModel>();

            // These are unconditional and unscoped bindings, so each resolution creates a new
            // instance.
            Bind<ITfmClassificationManager>().To<Tfm1ClassificationManager>();

            Bind<IWrapperForExcel>().To<ExcelWrapperBase>();
        }
    }
}
