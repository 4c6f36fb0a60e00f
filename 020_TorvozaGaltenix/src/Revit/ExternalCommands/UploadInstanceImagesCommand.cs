/*
 * Uploads rendered images for the selected Revit family instances to the occurrences they are
 * linked to. The selection is reduced to family instances, an occurrence context is built for
 * their element types, and instances are grouped by symbol. Each symbol with an article
 * contributes its instance-to-occurrence links, keeping only links whose instance is in the
 * selection. Every collected link is then passed to the uploader, which creates a view, exports an
 * image and uploads it. When no link is found, a message is shown and the command still reports
 * success.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Revit.Import.Instances.ContextItem;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.Images.Services;
using Domain.Services;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class UploadInstanceImagesCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData) {
            Scenarios.StartNewSystemComponentsScenario(data);
            // The executor is created with ErrorHandling.Throw and shared by the linker, the
            // mapper factory and the uploader; nothing here catches exceptions.
            var sqlExecutor = new SqlExecuter(ErrorHandling.Throw);
            var linker = new Integration.Revit.ComponentLinking.Services.LinkInstancesServiceFacade(sqlExecutor, ProjectBase.CurrentInstance);
            var exportService = new ExportImageService(data);
            var containmentProvider = new RevitElementContainmentProvider(data);
            var viewCreator = new InstanceViewCreator(data, containmentProvider);
            var mapperFactory = new Domain.Services.DbItemMapperBuilderFactory(sqlExecutor, ProjectBase.CurrentInstance);
            var uploadService = ImageUploadServiceResolver.Instance.GetUploadServiceFor(typeof(Domain.Occurrence), mapperFactory);
            var uploader = new OccurrenceImageUploader(viewCreator, exportService, uploadService, sqlExecutor);

            // Selected elements that are not FamilyInstance are dropped without notice.
            var selectedElements = commandData.Application.ActiveUIDocument.Selection.GetElementIds()
                .Select(id => data.Document.GetElement(id))
                .OfType<FamilyInstance>().ToList();

            //1. Create revit types for revit-elements
            var types = selectedElements
                .Select(x => new RevitElementType(x.Symbol))
                .DistinctBy(x => x.CategoryId);
            var occurrenceContext = ImportItemOccurrencesFactory.Create(data, types, true);

            //2. Group elements by types
            var links = new List<System.Tuple<Domain.Occurrence, RevitInstance>>();
            // Symbols are compared by UniqueId, so separate FamilySymbol objects for the same
            // Revit symbol fall into one group.
            var symbolGroups = selectedElements.GroupBy(instance => instance.Symbol, new GenericEqualityComparer<FamilySymbol>(symbol => symbol.UniqueId));
            foreach (var symbolGroup in symbolGroups) {
                // Symbols without an article add no links, so their instances get no image.
                var article = linker.GetArticle(data, symbolGroup.Key);
                if (article != null) {
                    // The current-state links for the symbol and article are narrowed by instance
                    // UniqueId to the ones selected in this group.
                    var linkedSymbolElements = occurrenceContext.GetCurrentState(symbolGroup.Key.UniqueId, article.Id)
                        .Where(link => symbolGroup.Contains(link.Item2.RevitElement, new GenericEqualityComparer<FamilyInstance>(x => x.UniqueId)));
                    links.AddRange(linkedSymbolElements);
                }
            }

            // An empty result ends the command here, with a message but still Succeeded.
            if (!links.Any())
            {
                TaskDialog.Show("No linked instances selected.",
                    "Please select instances that you want to create views for and make sure they all are linked to occurrences in galteNix.");
                return Result.Succeeded;
            }

            //3. Make a for-each over all element occurrences-tuples
            foreach (var link in links) {
                // Links are uploaded one at a time, in the order in which the symbol groups were
                // collected.
                uploader.Upload(link.Item2, link.Item1);
            }

            return Result.Succeeded;
        }
    }
}
