/*
 * Gathers the Revit links of the active document and turns them into data about their open
 * documents and placed instances. GetLinkedModelsInfo reads each link type's name, user-visible
 * path, room bounding flag and element id. SelectLinkedDocuments shows that list in a dialog,
 * turns room bounding on for chosen links, then resolves them. GetAllLinkedDocumentInstances skips
 * the dialog and resolves every link. Resolving matches each link to an open document by path and
 * to its instances by name prefix.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit {
	public class LinkedModelsManager {
		/// <summary>
		/// Resolves every link without asking the user and without changing room bounding; links
		/// whose document is not open are skipped silently.
		/// </summary>
		public static IEnumerable<LinkedModelData> GetAllLinkedDocumentInstances(IRevitCommandData data) {
			List<LinkedModelInfo> linkedModels = GetLinkedModelsInfo(data);
			return GetDocumentsAndInstancesFromModelInfo(linkedModels, data, false);
		}

		/// <summary>
		/// Returns null when the document has no links or the dialog closes without a result,
		/// otherwise resolved data for the chosen links only.
		/// </summary>
		public static IEnumerable<LinkedModelData> SelectLinkedDocuments(IRevitCommandData data, string usingConfigName) {
			List<LinkedModelInfo> linkedModels = GetLinkedModelsInfo(data);

			if(linkedModels.Count == 0) {
				return null;
			}

			SelectLinkedModelsViewModel slmVM = new SelectLinkedModelsViewModel(linkedModels, usingConfigName);
			SelectLinkedModelsWindow slw = new SelectLinkedModelsWindow();

			slw.DataContext = slmVM;
			// The view model closes the window through this action; ShowDialog blocks until then.
			slmVM.RequestCloseAction += slw.Close;
			slw.ShowDialog();

			if(!slmVM.HasResult) {
				return null;
			}

			IList<LinkedModelInfo> userSelectedModelInfos = slmVM.SelectedModels;

			// Room bounding is changed before resolving, and resolving still runs when the change
			// fails.
			SetLinksRoomBounding(userSelectedModelInfos, data);

			return GetDocumentsAndInstancesFromModelInfo(userSelectedModelInfos, data, true);
		}

		private static List<LinkedModelInfo> GetLinkedModelsInfo(IRevitCommandData data) {
			List<LinkedModelInfo> linkedModels = new List<LinkedModelInfo>();
			// References of other kinds are also returned, so only RevitLinkType elements with a
			// RevitLink reference are kept.
			ICollection<ElementId> extRefIds = ExternalFileUtils.GetAllExternalFileReferences(data.Document);

			foreach(ElementId id in extRefIds) {
				var elem = data.Document.GetElement(id);
				if(elem is RevitLinkType) {
					var extRef = elem.GetExternalFileReference();

					if(extRef.ExternalFileReferenceType == ExternalFileReferenceType.RevitLink) {
						var isRoomBounding = false;
						var roomBoundingParameter = elem.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
						if(roomBoundingParameter != null) {
							// A missing parameter counts as not room bounding.
							isRoomBounding = roomBoundingParameter.AsInteger() != 0;
						}

						// The path is stored in user-visible form so it can later be compared with
						// Document.PathName and with converted central paths.
						linkedModels.Add(new LinkedModelInfo(elem.Name, ModelPathUtils.ConvertModelPathToUserVisiblePath(extRef.GetAbsolutePath()), isRoomBounding, isRoomBounding, elem.Id.IntegerValue));
					}
				}
			}

			return linkedModels;
		}

		private static void SetLinksRoomBounding(IList<LinkedModelInfo> modelInfos, IRevitCommandData data) {
			if(modelInfos != null && modelInfos.Count > 0) {
				// Use revit transactions to set room bounding
				Transaction trans = RevitUtils.InitializeTransaction(data.Document, null);

				// If the transaction cannot start, a message is shown and nothing is changed.
				if(trans.Start("Set linked models room bounding") != TransactionStatus.Started) {
					TaskDialog.Show("Unable to start transaction", "Unable to create an transaction in Revit for updating room bounding property. Aborting");
					return;
				}

				foreach(LinkedModelInfo mdlInfo in modelInfos) {
					// Only links whose IsRoomBounding is false get the parameter set to 1.
					if(mdlInfo.IsRoomBounding) {
						continue;
					}

					var linkType = data.Document.GetElement(new ElementId(mdlInfo.RevitLinkTypeId));
					if(linkType is RevitLinkType) {
						var roomBoundingParameter = linkType.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
						if(roomBoundingParameter != null) {
							roomBoundingParameter.Set(1);
						}
					}
				}

				// A failed commit is only reported; the caller still goes on to resolve the links.
				if(RevitUtils.CommitWithChecks(trans, data.Document) != TransactionStatus.Committed) {
					TaskDialog.Show("Unable to set room bounding", "An error occurred when setting the selected link room bounding. Please set this manually.");
				}
			}
		}

		private static IEnumerable<LinkedModelData> GetDocumentsAndInstancesFromModelInfo(IList<LinkedModelInfo> modelInfos, IRevitCommandData data, bool warnUnableToGetDocument) {
			List<LinkedModelData> results = new List<LinkedModelData>();
			if(modelInfos != null && modelInfos.Count > 0) {
				// Category plus class filter keeps only link instances; they are collected once
				// and reused for every link.
				LogicalAndFilter filter = new LogicalAndFilter(new List<ElementFilter>() {
					new ElementCategoryFilter(BuiltInCategory.OST_RvtLinks),
					new ElementClassFilter(typeof(Instance))
				});

				IList<Element> linkInstances = new FilteredElementCollector(data.Document).WherePasses(filter).ToElements();

				var openedDocs = data.Document.Application.Documents;
				foreach(LinkedModelInfo mdlInfo in modelInfos) {
					Document linkedDoc = null;
					foreach(Document doc in openedDocs) {
						// A document matches on its own path or on its central model path, and the
						// first match wins.
						var isEqualPath = doc.PathName == mdlInfo.Path;
						var centralPath = doc.GetWorksharingCentralModelPath();
						bool isEqualCetralPath = centralPath != null && ModelPathUtils.ConvertModelPathToUserVisiblePath(centralPath) == mdlInfo.Path;
						if(isEqualPath || isEqualCetralPath) {
							linkedDoc = doc;
							break;
						}
					}

					// The dialog path warns about unresolved links; GetAllLinkedDocumentInstances
					// passes false and skips them silently.
					if(linkedDoc == null) {
						if (warnUnableToGetDocument) {
							TaskDialog.Show("Unable to locate document", "Unable to get linked model: \"{0}\". Skipping this. Please verify that the link is correct and that it is loaded into the project.".FormatWith(mdlInfo.Name));
						}

						continue;
					}

					var mdlData = new LinkedModelData(linkedDoc, mdlInfo);
					foreach(Element e in linkInstances) {
						var li = e as RevitLinkInstance;
						if(li != null) {
							// Instances are tied to their link by name prefix: for a link named
							// "A", "A : 1" matches but "AB : 1" does not, thanks to the " : "
							// separator.
							if(li.Name.StartsWith("{0} : ".FormatWith(mdlInfo.Name))) {
								mdlData.AddLinkedModelInstance(li.Name, li.GetTransform());
							}
						}
					}

					// A resolved link is added even when no instance matched.
					results.Add(mdlData);
				}
			}

			return results;
		}
	}

	public class LinkedModelData {
		public string Name { get; private set; }

		public Document Document { get; private set; }

		public IList<LinkedModelInstanceData> Instances { get; private set; }

		public LinkedModelData(Document doc, LinkedModelInfo linkedModelInfo) {
			Name = linkedModelInfo.Name;
			Document = doc;
			Instances = new List<LinkedModelInstanceData>();
		}

		public void AddLinkedModelInstance(string name, Transform linkTransform) {
			this.Instances.Add(new LinkedModelInstanceData(name, linkTransform));
		}
	}

	public class LinkedModelInstanceData {
		public string Name { get; private set; }

		public Transform LinkTransform { get; private set; }

		public LinkedModelInstanceData(string name, Transform linkTransform) {
			Name = name;
			LinkTransform = linkTransform;
		}
	}
}
