/*
 * Reads the host document's Revit link references into LinkedModelInfo records and pairs chosen
 * links with their open Document and placed instances. One entry point returns every link without
 * any dialog. The other shows a modal selection window, sets the chosen links to room bounding
 * inside a transaction, and passes the user's attribute configurations back through ref
 * parameters. GetLinkedModelsInfo feeds both entry points, and
 * GetDocumentsAndInstancesFromModelInfo is the last step of each. Documents are found by path
 * through GetLinkedDocument, so a link whose document is not open in the session yields no entry.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Frontend.Infrastructure.DI;
using Integration.Concepts;
using Languages;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit
{
    using Language = Languages.Language;
    public static class LinkedModelsManager
    {
        /// <summary>
        /// Takes no user input and changes no link parameters. Links whose documents cannot be
        /// found are dropped silently because the warning flag is false.
        /// </summary>
        public static IEnumerable<LinkedModelData> GetAllLinkedDocumentInstances(IRevitCommandData data)
        {
            var modelInfos = GetLinkedModelsInfo(data);
            return GetDocumentsAndInstancesFromModelInfo(modelInfos, data, false);
        }


        /// <summary>
        /// Returns null, not an empty sequence, both when the host has no links and when the dialog
        /// closes without a result, and the ref configurations are left unchanged in those cases. A
        /// null spaceConfiguration selects the room-only view; otherwise both configurations are
        /// edited.
        /// </summary>
        public static IEnumerable<LinkedModelData> SelectLinkedDocuments(IRevitCommandData data, ref IAttributeConfigurationExtended roomConfiguration, ref IAttributeConfigurationExtended spaceConfiguration, out bool onlyPrimaryOption)
        {
            var modelInfos = GetLinkedModelsInfo(data);
            // The out flag must be assigned before either early return.
            onlyPrimaryOption = false;

            if (modelInfos.Count == 0)
            {
                TaskDialog.Show(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NO_LINKED_MODELS"));
                return null;
            }


            ISelectAttributeConfigurations configurationsViewModel;
            if (spaceConfiguration == null)
            {
                configurationsViewModel =
                    new SelectRoomAttributeConfigurationViewModel(new SelectRoomAttributeConfigurationView(),
                        roomConfiguration, data);
            }
            else
            {
                configurationsViewModel =
                    new SelectRoomAndSpaceAttributeConfigurationsViewModel(
                        new SelectRoomAndSpaceAttributeConfigurationsView(), roomConfiguration, spaceConfiguration,
                        data, Container.Instance.Get<IAttributeConfigurationGrouper>());
            }

            var viewModel = new SelectLinkedModelsViewModel(modelInfos, configurationsViewModel);
            // The window is 250 high for the room-only view and 400 when a space configuration is
            // also shown.
            var window = new SelectLinkedModelsWindow { DataContext = viewModel, Height = spaceConfiguration == null ? 250 : 400 };

            // Both links between the view models and the window are wired before ShowDialog, which
            // blocks until the window closes.
            configurationsViewModel.OwnerViewModel = viewModel;
            viewModel.RequestCloseAction += window.Close;
            window.ShowDialog();

            if (!viewModel.HasResult)
            {
                return null;
            }


            var result = viewModel.SelectedModels;
            onlyPrimaryOption = viewModel.OnlyPrimaryDesignOption;

            // Room bounding is written for the chosen links before their documents are resolved,
            // so the change is made even for links whose documents are later skipped.
            SetLinksRoomBounding(result, data);

            roomConfiguration = configurationsViewModel.RoomAttributeConfiguration;
            // The space configuration is written back only when one was passed in, so room-only
            // callers keep null.
            if (spaceConfiguration != null)
                spaceConfiguration = configurationsViewModel.SpaceAttributeConfiguration;


            return GetDocumentsAndInstancesFromModelInfo(result, data, true);
        }
        
        /// <summary>
        /// Resolves every RevitLink external resource reference in the host to its RevitLinkType.
        /// It then emits one entry for each pair of link type and RevitLink reference that the type
        /// reports, using that reference's in-session path.
        /// </summary>
        public static List<LinkedModelInfo> GetLinkedModelsInfo(IRevitCommandData data)
        {
            var linkTypeModelPathPairs = ExternalResourceUtils
                .GetAllExternalResourceReferences(data.Document, ExternalResourceTypes.BuiltInExternalResourceTypes.RevitLink)
                .Select(resource => data.Document.GetElement(resource))
                .OfType<RevitLinkType>()
                .SelectMany(link =>
                    link.GetExternalResourceReferences()
                        .Where(resource => resource.Key == ExternalResourceTypes.BuiltInExternalResourceTypes.RevitLink)
                        .Select(resource => new {Link = link, ModelPath = resource.Value.InSessionPath})
                )
                .ToList();

            // Room bounding is true only when the WALL_ATTR_ROOM_BOUNDING parameter exists and is
            // non-zero. HasDesignOptions is true only when the linked document is open and holds
            // at least one DesignOption. The link type id is stored as an integer and rebuilt into
            // an ElementId by SetLinksRoomBounding.
            var modelInfos = linkTypeModelPathPairs.Select(x =>
            {
                var isRoomBounding = false;
                var parameter = x.Link.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
                var linkedDoc = GetLinkedDocument(data.Document.Application.Documents, x.ModelPath);
                var hasDesignOptions = linkedDoc != null && new FilteredElementCollector(linkedDoc).OfClass(typeof(DesignOption)).Any();
                if (parameter != null)
                {
                    isRoomBounding = parameter.AsInteger() != 0;
                }
                return new LinkedModelInfo(x.Link.Name, x.ModelPath, isRoomBounding, isRoomBounding, x.Link.Id.IntegerValue, hasDesignOptions);
            }).ToList();
            return modelInfos;
        }

        

        /// <summary>
        /// Does nothing for null or empty input. Otherwise it uses one transaction on the host to
        /// set the room-bounding parameter to 1 on each listed link that is not yet room bounding.
        /// If the transaction fails to start or commit, a dialog is shown and the method returns
        /// without throwing.
        /// </summary>
        public static void SetLinksRoomBounding(IList<LinkedModelInfo> modelInfos, IRevitCommandData data)
        {
            if ((modelInfos != null) && (modelInfos.Count > 0))
            {
                var transaction = RevitUtils.InitializeTransaction(data.Document, null);

                if (transaction.Start("Set linked models room bounding") != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_CREAT_A_TRANSACTION_ROOM_BOUNDING"));
                    return;
                }

                foreach (var modelInfo in modelInfos)
                {
                    if (modelInfo.IsRoomBounding == false)
                    {
                        // The id is resolved again here. An id that no longer points to a
                        // RevitLinkType, or a type without the parameter, is skipped.
                        var link = data.Document.GetElement(new ElementId(modelInfo.RevitLinkTypeId));
                        if (link is RevitLinkType)
                        {
                            var parameter = link.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
                            if (parameter != null)
                            {
                                parameter.Set(1);
                            }
                        }
                    }
                }

                // A commit result other than Committed only triggers the dialog; nothing is
                // retried.
                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_SET_ROOM_BOUNDING_TITLE"), Language.GetLang("LANG_UNABLE_TO_SET_ROOM_BOUNDING_INSTRUCTION"));
                }
            }
        }

        
        /// <summary>
        /// Returns an empty list, never null, for null or empty input. The host's link instances
        /// are collected once and scanned again for every info. Each info whose document is open
        /// becomes one LinkedModelData. The others are skipped, with a dialog only when
        /// warnUnableToGetDocument is true.
        /// </summary>
        public static IEnumerable<LinkedModelData> GetDocumentsAndInstancesFromModelInfo(IList<LinkedModelInfo> modelInfos,
            IRevitCommandData data, bool warnUnableToGetDocument)
        {
            var result = new List<LinkedModelData>();
            if ((modelInfos != null) && (modelInfos.Count > 0))
            {
                var filter = new LogicalAndFilter(
                    new ElementCategoryFilter(BuiltInCategory.OST_RvtLinks),
                    new ElementClassFilter(typeof (Instance)));
                IList<Element> instances = new FilteredElementCollector(data.Document).WherePasses(filter).ToElements();
                var applicationDocuments = data.Document.Application.Documents;
                foreach (var modelInfo in modelInfos)
                {
                    var doc = GetLinkedDocument(applicationDocuments, modelInfo.Path);
                    if (doc == null)
                    {
                        if (warnUnableToGetDocument)
                        {
                            TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_LOCATE_DOCUMET"), string.Format(Language.GetLang("LANG_UNABLE_TO_GET_LINKED_MODEL"),
                                            modelInfo.Name));
                        }
                    }
                    else
                    {
                        var linkedModelData = new LinkedModelData(doc, modelInfo);
                        foreach (var instance in instances)
                        {
                            var linkInstance = instance as RevitLinkInstance;
                            // Instances are matched by name prefix. For a link named "Site.rvt",
                            // an instance named "Site.rvt : 1" matches because it starts with
                            // "Site.rvt : ". A link named "Site" does not claim it, because of the
                            // " : " separator.
                            if ((linkInstance != null) && linkInstance.Name.StartsWith("{0} : ".FormatWith(modelInfo.Name)))
                            {
                                linkedModelData.AddLinkedModelInstance(linkInstance.Name, linkInstance.GetTransform());
                            }
                        }
                        result.Add(linkedModelData);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first open document whose PathName equals path exactly, or whose central
        /// model path, converted to a user-visible path, equals it. Returns null when no document
        /// matches.
        /// </summary>
        static Document GetLinkedDocument(DocumentSet allDocuments, string path)
        {
            Document linkedDoc = null;
            foreach (Document doc in allDocuments)
            {
                var standardPath = doc.PathName == path;

                ModelPath centralPath = null;
                // If this call throws InvalidOperationException, centralPath stays null and the
                // document can only match on PathName.
                try
                {
                    centralPath = doc.GetWorksharingCentralModelPath();
                }
                catch (InvalidOperationException){}

                var worksharingPath = centralPath != null && ModelPathUtils.ConvertModelPathToUserVisiblePath(centralPath) == path;

                if (standardPath || worksharingPath)
                {
                    linkedDoc = doc;
                    break;
                }
            }
            return linkedDoc;
        }
    }

}
