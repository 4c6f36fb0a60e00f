/*
 * Lists the Revit links in the active document, can let the user choose some of them in a dialog,
 * turns on room bounding for the chosen links, and then pairs each link with its open linked
 * Document and the placements of its instances. GetLinkedModelsInfo builds LinkedModelInfo records
 * from the document's external file references. SelectLinkedDocuments shows the dialog on those
 * records, passes the selection to SetLinksRoomBounding inside a transaction, and then passes it
 * to GetDocumentsAndInstancesFromModelInfo. A linked document is found only if it is already open
 * in the application. The match compares the link's user-visible path with each open document's
 * path or its worksharing central path.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure.Framework.Configuration;
using Ninject;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit
{
    using Language = Torvoza.Galtenix.Language.Language;

    public class LinkedModelsManager
    {
        /// <summary>
        /// Builds data for every link without showing a dialog or changing room bounding. Links
        /// whose document is not open are left out without a warning.
        /// </summary>
        public static IEnumerable<LinkedModelData> GetAllLinkedDocumentInstances(IRevitCommandData data)
        {
            var modelInfos = GetLinkedModelsInfo(data);
            return GetDocumentsAndInstancesFromModelInfo(modelInfos, data);
        }

        /// <summary>
        /// Returns null when there are no links or the dialog closes without a result. The room and
        /// space configurations are replaced only after a successful selection. A null space
        /// configuration selects the room-only view model and a shorter window.
        /// </summary>
        public static IEnumerable<LinkedModelData> SelectLinkedDocuments(IRevitCommandData data, ref IAttributeConfigurationPersisted roomConfiguration, ref IAttributeConfigurationPersisted spaceConfiguration, out bool onlyPrimaryOption)
        {
            var modelInfos = GetLinkedModelsInfo(data);

            // The out value is assigned before either early return, so callers get false whenever
            // null comes back.
            onlyPrimaryOption = false;

            if (modelInfos.Count == 0)
            {
                return null;
            }

            ISelectAttributeConfigurations selectAttributeConfigurations;
            if (spaceConfiguration == null)
            {
                selectAttributeConfigurations = new SelectRoomAttributeConfigurationViewModel(new SelectRoomAttributeConfigurationView(), roomConfiguration, data);
            }
            else
            {
                selectAttributeConfigurations = new SelectRoomAndSpaceAttributeConfigurationsViewModel(new SelectRoomAndSpaceAttributeConfigurationsView(), roomConfiguration, spaceConfiguration, data, Configure.Instance.Container.Get<IAttributeConfigurationGrouper>());
            }

            var viewModel = new SelectLinkedModelsViewModel(modelInfos, selectAttributeConfigurations);

            var dialog = new SelectLinkedModelsWindow
            {
                DataContext = viewModel,
                Height = spaceConfiguration == null ? 250 : 400
            };

            selectAttributeConfigurations.OwnerViewModel = viewModel;

            // The view model closes the window by raising this action, which ends the ShowDialog
            // call below.
            viewModel.RequestCloseAction += dialog.Close;

            dialog.ShowDialog();

            if (!viewModel.HasResult)
            {
                return null;
            }

            var selectedModels = viewModel.SelectedModels;
            onlyPrimaryOption = viewModel.OnlyPrimaryDesignOption;

            // Room bounding is set before the documents are resolved. Links whose IsRoomBounding
            // was already true when the list was gathered are not touched.
            SetLinksRoomBounding(selectedModels, data);

            roomConfiguration = selectAttributeConfigurations.RoomAttributeConfiguration;
            // In room-only mode spaceConfiguration is still null, so the caller's null is kept.
            if (spaceConfiguration != null)
            {
                spaceConfiguration = selectAttributeConfigurations.SpaceAttributeConfiguration;
            }

            // With warnings on, each chosen link whose document cannot be found produces a message
            // and is then skipped.
            return GetDocumentsAndInstancesFromModelInfo(selectedModels, data, true);
        }

        #region Parts

        public static List<LinkedModelInfo> GetLinkedModelsInfo(IRevitCommandData data)
        {
            List<LinkedModelInfo> result;

            // Keeps only external references whose element is a RevitLinkType with reference type
            // RevitLink. Each absolute path is converted to the user-visible string that
            // GetLinkedDocument compares.
            var modelInfos =
                    from reference in ExternalFileUtils.GetAllExternalFileReferences(data.Document)
                    select data.Document.GetElement(reference) into element
                    where element is RevitLinkType
                    select new
                    {
                        link = element as RevitLinkType,
                        fileRef = element.GetExternalFileReference()
                    }
                    into x
                    where x.fileRef.ExternalFileReferenceType == ExternalFileReferenceType.RevitLink
                    select new
                    {
                        link = x.link,
                        modelPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(x.fileRef.GetAbsolutePath())
                    };


            // The first query is materialized before the lookups that run for each link.
            // isRoomBounding is true when the parameter exists and is nonzero. hasDesignOptions is
            // false when the linked document is not open, because no collector can run on it.
            result =
                    (from x in modelInfos.ToList()
                     let roomBoundingParameter = x.link.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING)
                     let linkedDocument = GetLinkedDocument(data.Document.Application.Documents, x.modelPath)
                     let hasDesignOptions = linkedDocument != null && new FilteredElementCollector(linkedDocument).OfClass(typeof(DesignOption)).Any()
                     let isRoomBounding = roomBoundingParameter != null && roomBoundingParameter.AsInteger() != 0
                     select new LinkedModelInfo(x.link.Name, x.modelPath, isRoomBounding, isRoomBounding, x.link.Id.IntegerValue, hasDesignOptions)).
                    ToList();

            return result;
        }

        /// <summary>
        /// Does nothing for null or empty input. All changes go into a single transaction, which is
        /// committed once after the loop.
        /// </summary>
        public static void SetLinksRoomBounding(IList<LinkedModelInfo> modelInfos, IRevitCommandData data)
        {
            if (modelInfos != null && modelInfos.Count > 0)
            {
                // run a transaction to set the room bounding property of the linked files
                Transaction transaction = RevitUtils.InitializeTransaction(data.Document);

                TransactionStatus status = transaction.Start("Set linked models room bounding");
                if (status != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_CREAT_A_TRANSACTION_ROOM_BOUNDING"));
                    // If the transaction cannot start, the user is told and no link is changed.
                    return;
                }

                // set the room bounding property for all the linked models we need. 
                // Note: take into account the ones that already have the property set to true.
                foreach (var info in modelInfos)
                {
                    if (info.IsRoomBounding)
                    {
                        // the link is already bound so there's no need to do anything with it
                        continue;
                    }

                    // The element is looked up again from the integer id stored in the info. An id
                    // that no longer resolves to a RevitLinkType is skipped.
                    var link = data.Document.GetElement(new ElementId(info.RevitLinkTypeId));

                    if (link is RevitLinkType)
                    {
                        var roomBoundingProperty = link.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
                        if (roomBoundingProperty != null)
                        {
                            // Set the link's room bounding property to true
                            roomBoundingProperty.Set(1);
                        }
                    }
                }

                // A failed commit is reported only through a dialog. Nothing is thrown, and the
                // caller goes on to resolve documents anyway.
                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_SET_ROOM_BOUNDING_TITLE"), Language.GetLang("LANG_UNABLE_TO_SET_ROOM_BOUNDING_INSTRUCTION"));
                }
            }
        }

        /// <summary>
        /// Returns an empty list, not null, for null or empty input. Link instances are collected
        /// once here and scanned again for every info.
        /// </summary>
        public static IEnumerable<LinkedModelData> GetDocumentsAndInstancesFromModelInfo(IList<LinkedModelInfo> modelInfos, IRevitCommandData data, bool warnUnableToGetDocument = false)
        {
            var result = new List<LinkedModelData>();

            if (modelInfos != null && modelInfos.Count > 0)
            {
                // get the link instances in this document
                var filterPlaces = new LogicalAndFilter(new ElementCategoryFilter(BuiltInCategory.OST_RvtLinks),
                    new ElementClassFilter(typeof(Instance)));

                var initialInstancesList = new FilteredElementCollector(data.Document).WherePasses(filterPlaces).
                    ToElements();

                // get all the documents in Revit
                var allDocs = data.Document.Application.Documents;

                foreach (var info in modelInfos)
                {
                    // get the linked document from all the documents in Revit
                    var linkedDoc = GetLinkedDocument(allDocs, info.Path);

                    if (linkedDoc == null)
                    {
                        if (warnUnableToGetDocument)
                        {
                            // we couldn't locate the document for the linked revit file
                            TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_LOCATE_DOCUMET"),
                                string.Format(Language.GetLang("LANG_UNABLE_TO_GET_LINKED_MODEL"), info.Name));
                        }

                        continue;
                    }

                    var linkedModelData = new LinkedModelData(linkedDoc, info);

                    // get the instances associated with the link
                    foreach (Element e in initialInstancesList)
                    {
                        // Only RevitLinkInstance elements carry the transforms, so other instances
                        // that pass the filter are skipped.
                        RevitLinkInstance revitLink = e as RevitLinkInstance;
                        if (revitLink == null)
                        {
                            continue;
                        }

                        // An instance belongs to this link when its name starts with the link name
                        // followed by " : ". The separator means a link named "A" does not take
                        // the instances of a link named "AB".
                        if (revitLink.Name.StartsWith("{0} : ".FormatWith(info.Name)))
                        {
                            linkedModelData.AddLinkedModelInstance(revitLink.Name, revitLink.GetTransform());
                        }
                    }
                    result.Add(linkedModelData);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first open document whose PathName equals the path exactly. For a workshared
        /// document, its central model path converted to user-visible form is also accepted.
        /// Returns null when nothing matches.
        /// </summary>
        private static Document GetLinkedDocument(DocumentSet allDocuments, string path)
        {
            Document linkedDoc = null;

            foreach (Document doc in allDocuments)
            {
                bool withoutSpace = doc.PathName == path;
                bool withSpace = false;

                var workSharing = doc.GetWorksharingCentralModelPath();

                if (workSharing != null)
                {
                    // Documents that are not workshared return no central path and can only match
                    // through PathName.
                    withSpace = ModelPathUtils.ConvertModelPathToUserVisiblePath(workSharing) == path;
                }

                if (withoutSpace || withSpace)
                {
                    linkedDoc = doc;
                    break;
                }
            }
            return linkedDoc;
        }

        #endregion Parts
    }

    /// <summary>
    /// Groups one linked document with its link name and the name and transform of each instance.
    /// Instances start empty and are filled by GetDocumentsAndInstancesFromModelInfo.
    /// </summary>
    public class LinkedModelData
    {
        public LinkedModelData(Document doc, LinkedModelInfo linkedModelInfo)
        {
            Name = linkedModelInfo.Name;

            Document = doc;

            Instances = new List<LinkedModelInstanceData>();
        }

        #region Properties

        public string Name { get; private set; }

        public Document Document { get; private set; }

        public IList<LinkedModelInstanceData> Instances { get; private set; }

        #endregion Properties

        #region BaseMethods

        public void AddLinkedModelInstance(string name, Transform linkTransform)
        {
            Instances.Add(new LinkedModelInstanceData(name, linkTransform));
        }

        #endregion BaseMethods
    }

    /// <summary>
    /// Holds one placement of a link, made up of the instance name and its transform.
    /// </summary>
    public class LinkedModelInstanceData
    {
        public LinkedModelInstanceData(string name, Transform linkTransform)
        {
            Name = name;
            LinkTransform = linkTransform;
        }

        #region Properties

        public string Name { get; private set; }

        public Transform LinkTransform { get; private set; }

        #endregion Properties
    }
}
