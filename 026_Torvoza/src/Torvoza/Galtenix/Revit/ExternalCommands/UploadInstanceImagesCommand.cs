/*
 * Uploads images of selected family instances to the occurrences they are linked to. It starts a
 * new scenario and builds the services for link lookup, image export, view creation and image
 * upload for the Occurrence type. It then filters the selection down to family instances. For each
 * family symbol among them, it looks up the linked article, asks the occurrence import state for
 * that symbol and article, and keeps only links whose element is one of the selected instances. If
 * nothing survives, a dialog asks for linked instances; otherwise each kept link is uploaded in
 * turn.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Infrastructure.Preferences;
using Integration.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Torvoza.Galtenix.Revit.RevitServices;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using AddIns.Revit.Import.Instances.ContextItem;
using Torvoza.Galtenix.Revit.Wrappers;
using System.Collections.Generic;
using System.Linq;
using System;
using Desktop.Common.Images.Services;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class UploadInstanceImagesCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            Scenarios.StartNewSystemComponentsScenario(data);

            // One SqlExecuter is shared by the link service, the item builder factory and the
            // uploader.
            var sqlExecuter = new SqlExecuter();
            var linkInstanceService = new LinkInstancesServiceFacade(sqlExecuter, ProjectBase.CurrentInstance, new Frontend.WPF.Services.MessageBoxService());
            var imageExportService = new ExportImageService(data);

            var elementContainmentProvider = new RevitElementContainmentProvider(data);
            var instanceViewCreator = new InstanceViewCreator(data, elementContainmentProvider);

            var dbItemBuilderFactory = new DbItemBuilderFactory(sqlExecuter, ProjectBase.CurrentInstance, DbItemMapperFactory.Instance);
            IUserPreferenceService userPreferenceService = Container.Instance.Get<IUserPreferenceService>();
            var imageUploadService = ImageUploadServiceResolver.Instance.GetUploadServiceFor( typeof(Domain.Occurrence), dbItemBuilderFactory, userPreferenceService );

            var imageUploader = new OccurrenceImageUploader(instanceViewCreator, imageExportService, imageUploadService, sqlExecuter);

            // Selected elements that are not family instances, such as walls, are dropped by
            // OfType.
            List<FamilyInstance> selectedFamilyInstances = commandData.Application.ActiveUIDocument.Selection.GetElementIds()
                .Select(id => data.Document.GetElement(id))
                .OfType<FamilyInstance>()
                .ToList();

            // Types are reduced to one per category id, not per symbol. For example, two door
            // symbols in the same category yield one entry.
            IEnumerable<RevitElementType> revitElementTypes = selectedFamilyInstances.Select(x => new RevitElementType(x.Symbol)).DistinctBy(x => x.CategoryId);

            // The occurrence state is built once for all selected types and queried per symbol
            // below.
            var importItemOccurrences = Container.Instance.Get<ImportItemOccurrencesFactory>().Create(new RevitCommandDataWrapper(data), revitElementTypes, true);

            var linksSuitableForView = new List<Tuple<Domain.Occurrence, IRevitInstance>>();

            // Symbols are grouped by UniqueId, so instances referring to the same type always
            // share a group.
            foreach (var symbolGroup in selectedFamilyInstances.GroupBy(instance => instance.Symbol, GenericEqualityComparer.Create<FamilySymbol>(x => x.UniqueId)))
            {
                Domain.Article article = linkInstanceService.GetArticle(data, new RevitElementType(symbolGroup.Key));

                // Symbols without an article are skipped, so their instances are never uploaded.
                if (article == null)
                {
                    continue;
                }

                // Keeps only links whose Revit element matches, by UniqueId, a selected instance
                // in this group. The casts require each link to hold a RevitInstance wrapping a
                // FamilyInstance.
                IEnumerable<Tuple<Domain.Occurrence, IRevitInstance>> suitableLinksForCurrentSymbol = 
                    importItemOccurrences.GetCurrentState(symbolGroup.Key.UniqueId, article.Id)
                    .Where(link => symbolGroup.Contains((FamilyInstance)((RevitInstance)link.Item2).RevitElement, GenericEqualityComparer.Create<FamilyInstance>(x => x.UniqueId)));

                linksSuitableForView.AddRange(suitableLinksForCurrentSymbol);
            }

            // Reached both when no family instance was selected and when none of the selected ones
            // is linked.
            if (!linksSuitableForView.Any())
            {
                TaskDialog.Show("No linked instances selected.", "Please select instances that you want to create views for and make sure they all are linked to occurrences in galteNix.");
                return Result.Succeeded;
            }

            foreach (var link in linksSuitableForView)
            {
                // Uploads run one after another with no catch, so an exception in one stops the
                // rest.
                imageUploader.Upload((RevitInstance)link.Item2, link.Item1);
            }
            
            return Result.Succeeded;
        }
    }
}
