/*
 * Synchronises matched Revit rooms or spaces with database items inside one Revit transaction,
 * then can export plan views of the linked pairs as PNG images and store them in an image table
 * through Npgsql. SyncGaltenixAndRevit runs the whole flow. It first updates linked pairs. It then
 * adds or clears items that exist only in the database, and then deletes or clears elements that
 * exist only in Revit, reporting progress as a share of a precomputed work count. When pictures
 * are requested, CreateViewPlansForPicture reuses or creates views inside the first transaction.
 * UploadPicturesFromViews then runs in a second transaction after the commit, matching exported
 * files to items by the "(id-position)" tag found in view names. The view helpers share template
 * lookup and crop-box sizing, and key plans also get an analysis-results overlay that colours the
 * room.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using static Torvoza.Galtenix.Revit.ViewModel.SyncViewModel;
using Torvoza.Galtenix.Revit.Views;
using Npgsql;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit {
	class SpatialElementSyncronizer
	{
		/// <summary>
		/// Links one view to export with the database item it belongs to and the image position.
		/// The position is the number in the "(id-position)" tag that the upload step looks for in
		/// exported file names.
		/// </summary>
		private class ViewImageExport
		{
			public ViewImageExport (RevitUtils.ViewInfo viewInfo, SpatialDbItem room, int position)
			{
				ViewInfo = viewInfo;
				Item = room;
				Position = position;
			}

			public RevitUtils.ViewInfo ViewInfo { get; private set; }
			public SpatialDbItem Item { get; private set; }
			public int Position { get; private set; }
			/// <summary>
			/// Set only for views created during this sync (and then only unless DoNotDeleteViews
			/// is set); views that already existed keep false and survive the upload.
			/// </summary>
			public bool DeleteAfterUpload { get; set; }

			public ElementId ViewId { get { return ViewInfo.ViewId; } }
		}

		/// <summary>
		/// Returns false after rolling back on cancel, on a failed element creation or when the
		/// document is not modifiable. Returns true once the data transaction has committed. All
		/// data edits share one transaction, so a cancel at any point undoes the earlier loops too.
		/// </summary>
		internal static bool SyncGaltenixAndRevit (SyncViewModel.SyncConfig config, SyncViewModel.SyncType type, IRevitCommandData data, SyncMatchResultBase<RevitSpatialElement, SpatialDbItem> elements)
		{
			Transaction t = RevitUtils.InitializeTransaction (data.Document, null);

			// Both checks are needed: a started transaction is not enough if the document itself
			// cannot be modified, and in either case nothing has been changed yet.
			if (t.Start ("SynchronizeCommand with galteNix") != TransactionStatus.Started || !data.Document.IsModifiable) {
				TaskDialog.Show ("Unable to start transaction", "Unable to create an transaction in Revit. Aborting");
				return false;
			}

			config.ViewModel.SetProgressText ("Creating parameters");
			// The shared parameters must exist before SyncItemData writes values into them further
			// down.
			type.CreateSharedParameters (config.AttributeConfiguration, data.Document);

			var SyncManager = new RevitSpatialElementSyncManager<SpatialDbItem> (config.AttributeConfiguration, true);

			int addedElements = 0;
			int deletedElements = 0;
			int updatedElements = 0;
			int remeringElements = 0;
            int removedElements = 0;
            int workCompleted = 0;

			// The counting conditions mirror the branches below, so every counted item is
			// processed exactly once. Example: 10 linked, 4 database-only with adding on and 3
			// Revit-only with removal on gives 17; after 5 steps progress is 5*100/17 = 29 by
			// integer division.
			int workCount = elements.Linked.Count;
			if (config.AddGaltenixRoomToSchedule || config.ClearGaltenixValues)
				workCount += elements.OnlyGaltenix.Count;
			if (config.RemoveUnlinkedRevitRooms || config.ClearRevitValues)
				workCount += elements.OnlyExternalApplication.Count ();

			config.ViewModel.SetProgressText ("Updating {0}".FormatWith (type.RevitObjectLabel));

			foreach (LinkedItemBase<RevitSpatialElement, SpatialDbItem> linkPair in elements.Linked) {
				// Cancel is polled before each item, and rolling back discards every change made
				// so far in this run.
				if (config.ViewModel.IsCanceled) {
					t.RollBack ();
					return false;
				}

                workCompleted++;
                config.ViewModel.ReportProgress (workCompleted * 100 / workCount);
                SyncManager.SyncItemData(linkPair.GaltenixItem, linkPair.ExternalElement, linkPair.ExternalElements, config.UpdateRoom);
                // A pair that links several Revit elements counts each of them; otherwise the pair
                // counts as one.
                updatedElements += linkPair.ExternalElements != null ? linkPair.ExternalElements.Count : 1;
			}

			// Adding and clearing are exclusive: if both flags are set, only adding runs.
			if (config.AddGaltenixRoomToSchedule) {
				config.ViewModel.SetProgressText ("Adding {0}".FormatWith (type.RevitObjectLabel));
				foreach (SpatialDbItem galtenixItem in elements.OnlyGaltenix) {
					if (config.ViewModel.IsCanceled) {
						t.RollBack ();
						return false;
					}

					workCompleted++;
					config.ViewModel.ReportProgress (workCompleted * 100 / workCount);

					// A null result aborts and rolls back the whole sync instead of skipping this
					// item.
					var revitElement = type.NewElement (data.Document, config.CurrentPhase);
					if (revitElement == null) {
						t.RollBack ();
						TaskDialog.Show ("galteNix Revit Plugin", "Create {0} failed.".FormatWith (type.RevitObjectLabel));
						return false;
					}
					// The new element is wrapped so the same sync manager can copy the database
					// item's values onto it.
					SyncManager.SyncItemData (galtenixItem, new RevitSpatialElement (revitElement, data), false, false, true);
					
					addedElements++;
				}
			} else if (config.ClearGaltenixValues) {
				config.ViewModel.SetProgressText ("Clearing {0}".FormatWith (type.RevitObjectLabel));
				foreach (SpatialDbItem galtenixItem in elements.OnlyGaltenix) {
					if (config.ViewModel.IsCanceled) {
						t.RollBack ();
						return false;
					}

					workCompleted++;
					config.ViewModel.ReportProgress (workCompleted * 100 / workCount);
					SyncManager.ClearValues (galtenixItem);
					remeringElements++;
				}
			}
			// Deleting and clearing Revit-only elements are exclusive in the same way, with
			// deletion taking precedence.
			if (config.RemoveUnlinkedRevitRooms) {
				config.ViewModel.SetProgressText ("Removing  {0}".FormatWith (type.RevitObjectLabel));
				// Starts as Cancel so the first placed element always prompts. Yes and No prompt
				// again for the next element; any other answer, such as NoToAll, is remembered and
				// applied to the rest without asking.
				MemoryBoxResult memoryBoxResult = MemoryBoxResult.Cancel;
				foreach (RevitSpatialElement revitElement in elements.OnlyExternalApplication) {
					var revitSpatialElement = revitElement.RevitElement;
					if (config.ViewModel.IsCanceled) {
						t.RollBack ();
						return false;
					}
					workCompleted++;

					// Only placed elements (with a Location) are confirmed; unplaced ones are
					// deleted without a prompt.
					if (revitSpatialElement.Location != null) {
						var revitRoomName = revitSpatialElement.Name;
						var revitRoomNumber = revitSpatialElement.Number;
						var boxQuestion = CultureInfo.CurrentCulture.TextInfo.ToTitleCase (type.RevitObjectLabel) + " " + revitRoomNumber + " - " + revitRoomName + " is placed. Do you still want to delete it?";

						if (memoryBoxResult == MemoryBoxResult.Cancel || memoryBoxResult == MemoryBoxResult.Yes || memoryBoxResult == MemoryBoxResult.No) {
							MemoryBox box = new MemoryBox ();
							memoryBoxResult = box.ShowMemoryDialog (boxQuestion, "galteNix Revit Plugin");
						}

						// Skipped elements still advance the progress bar so it reaches the same
						// total.
						if (memoryBoxResult == MemoryBoxResult.NoToAll || memoryBoxResult == MemoryBoxResult.No) {
							config.ViewModel.ReportProgress (workCompleted * 100 / workCount);
							continue;
						}
						// Cancel in the dialog aborts the entire sync, not just this element.
						if (memoryBoxResult == MemoryBoxResult.Cancel) {
							t.RollBack ();
							return false;
						}
					}

					RevitUtils.DeleteIfExists (data.Document, revitSpatialElement.Id);
					deletedElements++;
					config.ViewModel.ReportProgress (workCompleted * 100 / workCount);
				}
			} else if (config.ClearRevitValues) {
				config.ViewModel.SetProgressText ("Clearing {0}".FormatWith (type.RevitObjectLabel));
				foreach (var revitElement in elements.OnlyExternalApplication) {
					if (config.ViewModel.IsCanceled) {
						t.RollBack ();
						return false;
					}

					workCompleted++;
					config.ViewModel.ReportProgress (workCompleted * 100 / workCount);
                    SyncManager.ClearValues(revitElement);
					removedElements++;
				}
			}

			// Views are created while the data transaction is still open, so they are committed
			// together with the data changes.
			List<ViewImageExport> viewsToUpload = null;
			if (config.UploadPictures) {
				config.ViewModel.SetProgressText ("Generating views for image export..");
				viewsToUpload = CreateViewPlansForPicture (elements.Linked, config, data);
			} else {
				config.ViewModel.SetProgressText ("Done");
			}
			{
				// Rechecked because the document can have left the modifiable state during the
				// loops.
				if (!data.Document.IsModifiable) {
					MessageBox.Show ("The operation was aborted because the document was not in a modifiable state.");
					t.RollBack ();
					return false;
				}

				// Regenerating before commit brings the new and changed elements and views up to
				// date in the model.
				data.Document.Regenerate ();
				if (t.Commit () != TransactionStatus.Committed) {

					TaskDialog.Show ("Abort", "Transaction aborted. No updates where made in Revit");
					return false;
				}
				if (config.UploadPictures) {
					// Image export and the deletion of temporary views happen in a fresh
					// transaction, after the data changes have already been committed.
					t = RevitUtils.InitializeTransaction (data.Document, null);
					t.Start ("SynchronizeCommand with galteNix");
					config.ViewModel.SetProgressText ("Uploading images to galteNix");
					UploadPicturesFromViews (elements.Linked, viewsToUpload, config, data);
					t.Commit ();
				}

				// Only non-zero counts are reported; when nothing changed, no dialog is shown.
				string info = string.Empty;
				if (addedElements > 0) {
					info += "{0} {1} added\n".FormatWith (addedElements, type.RevitObjectLabel);
				}
				if (deletedElements > 0) {
					info += "{0} {1} deleted\n".FormatWith (deletedElements, type.RevitObjectLabel);
				}
				if (updatedElements > 0) {
					info += "{0} {1} updated\n".FormatWith (updatedElements, type.RevitObjectLabel);
				}

				if (remeringElements > 0)
					info += "{0} {1} cleared (galteNix)\n".FormatWith (remeringElements, type.GaltenixObjectLabel);

				if (removedElements > 0)
					info += "{0} {1} cleared (Revit)\n".FormatWith (removedElements, type.RevitObjectLabel);

				if (!String.IsNullOrEmpty(info)) {
					TaskDialog.Show("galteNix Revit Plugin", info.TrimEnd());
				}
				return true;
			}
		}

		/// <summary>
		/// Can first delete the existing images of all linked items. It then exports the chosen
		/// views to a temporary folder and inserts each matching PNG as a row carrying the item id
		/// and position. Finally it removes the views flagged DeleteAfterUpload.
		/// </summary>
		static void UploadPicturesFromViews (ICollection<LinkedItemBase<RevitSpatialElement, SpatialDbItem>> allRooms, List<ViewImageExport> viewsToUpload, SyncViewModel.SyncConfig config, IRevitCommandData data)
		{
			// The delete covers every linked item, including items with no view to upload. The
			// table and id column are taken from the first item, so all items are expected to
			// share that table.
			if (config.DeletePictures && allRooms.Count > 0) {
				SpatialDbItem spaceForImage = allRooms.First().GaltenixItem;
				int[] spids = allRooms.Select (i => i.GaltenixItem.Id).ToArray ();
				string sql = "DELETE FROM {0} WHERE {1} IN ({2})".FormatWith (spaceForImage.ImageTable, spaceForImage.ImageTableIdAttrib, String.Join (", ", spids)); //reduce it to a string
				var del_com = new NpgsqlCommand (sql, CSProject.CurrentInstance.RawConnection);
				del_com.ExecuteNonQuery (); //delete the picture
			}
			// With no views, only the optional delete above takes effect.
			if (viewsToUpload.Count == 0) {
				return;
			}


			var roomIds = viewsToUpload.ConvertAll (info => info.ViewId);
			ElementId activeViewId = data.Document.ActiveView.Id;
			// The active view is moved from first to last in the export list, keeping its position
			// among the others; a single view is left as is.
			if (roomIds.Count > 1 && roomIds[0] == activeViewId) { //Try to avoid the active view being export first, since it will give an error later..
				roomIds.RemoveAt (0);
				roomIds.Add (activeViewId);
			}

			// The folder is wiped and recreated so the file list below holds only this export's
			// files; an IOException is shown and the export still proceeds.
			string tempDir = Path.Combine (Path.GetTempPath (), "galtenix_revit_image_export");

			try {
				if (Directory.Exists (tempDir)) {
					Utils.ForceDeleteDirectory (tempDir);
				}

				Directory.CreateDirectory (tempDir);
			} catch (IOException e) {
				MessageBox.Show (e.Message);
			}

			// Pixel size comes from the registry, defaulting to 800, and both HLR/wireframe and
			// shadow views are written as PNG.
			var imageExport = new ImageExportOptions {
				PixelSize = Registry.ReadInt (Registry.Key.ExportImageSize, 800),
				ExportRange = ExportRange.SetOfViews,
				FilePath = Path.Combine (tempDir, "export"),
				HLRandWFViewsFileType = ImageFileType.PNG,
				ShadowViewsFileType = ImageFileType.PNG,
			};
			imageExport.SetViewsAndSheets (roomIds);
			try {
				data.Document.ExportImage (imageExport);
			} catch (Autodesk.Revit.Exceptions.InvalidOperationException e) {
				// Only the viewer-mode message is turned into a GaltenixException; any other
				// failure is rethrown unchanged.
				if (e.Message == "Exporting is not allowed in the current application mode.") {
					throw new GaltenixException ("Unable to export images in Viewer mode", e);
				}
				throw;
			}

			// The matching below relies on exported file names containing the view name and
			// therefore its "(id-position)" tag.
			var fileList = Directory.GetFiles (tempDir).ToList ();

			foreach (var v in viewsToUpload) {
				// Example: item 42 at position 2 builds the pattern \(42-2\), which matches any
				// file name containing "(42-2)".
				var regexp = new Regex (string.Format ("\\({0}-{1}\\)", v.Item.Id, v.Position));
				var files = fileList.Where (file => regexp.IsMatch (Path.GetFileName (file))).ToList ();

				foreach (var file in files) {
					byte[] data1 = File.ReadAllBytes (file);
					NpgsqlCommand com = CSProject.CurrentInstance.RawConnection.CreateCommand ();
					// The table and id column come from the item, while id, note, image bytes and
					// position are bound as parameters.
					com.CommandText = "INSERT INTO {0} ({1}, note, image, position) VALUES (:rid,:note,:image, :position)".FormatWith (v.Item.ImageTable, v.Item.ImageTableIdAttrib);
					com.Parameters.AddWithValue ("rid", v.Item.Id);
					com.Parameters.AddWithValue ("note", "From Revit");
					com.Parameters.AddWithValue ("image", data1);
					com.Parameters.AddWithValue ("position", v.Position);
					com.ExecuteNonQuery ();
					File.Delete (file);
					// Each uploaded file is deleted from disk and from the list, so a later view
					// cannot pick it up again.
					fileList.Remove (file);
				}

				// Only views created during this sync carry this flag, so pre-existing views are
				// never removed here.
				if (v.DeleteAfterUpload) {
					RevitUtils.DeleteIfExists (data.Document, v.ViewId);
				}
			}
		}

		/// <summary>
		/// For each linked pair whose Revit element is placed, collects views at fixed positions: 1
		/// is the detail plan, 2 the key plan and 4 the ceiling detail plan. Views whose names end
		/// with the matching "(id-n)" tag are reused; missing ones are created, with positions 2
		/// and 4 created only when the options ask for them. Any other tagged views of the item are
		/// appended afterwards.
		/// </summary>
		static List<ViewImageExport> CreateViewPlansForPicture (IList<LinkedItemBase<RevitSpatialElement, SpatialDbItem>> allRooms, SyncViewModel.SyncConfig options, IRevitCommandData data)
		{
			var retVal = new List<ViewImageExport> ();

			if (allRooms.Count == 0) {
				return retVal;
			}

			// Unplaced elements have no Location and get no views at all.
			var wantedLinkedElements = allRooms.Where (room => room.ExternalElement.RevitElement.Location != null);

			// Detail view stuff

			bool viewTemplateExists = GetViewTemplateByName ("galtenix-detail-view-template", data) != null;

			// Template existence is looked up once per sync; ApplyViewTemplate looks the template
			// up again for each view.
			bool keyPlanViewTemplateExists = GetViewTemplateByName ("galtenix-key-plan-view-template", data) != null;

			bool detailCeilingViewTemplateExists = GetViewTemplateByName ("galtenix-detail-ceiling-plan-view-template", data) != null;

			// Taken before any view is created, so views made in this loop are never matched as
			// existing ones.
			var existingViews = RevitUtils.GetViewInfos (data.Document);

			foreach (var wantedLinkedElement in wantedLinkedElements) {
				var revitRoom = wantedLinkedElement.ExternalElement.RevitElement;
				var galtenixRoom = wantedLinkedElement.GaltenixItem;

				//existing detail views
				var regexp = new Regex (@"\({0}-([0-9]+)\)".FormatWith (galtenixRoom.Id));
				// The capture group holds the position. Example: for item 42 this matches both
				// "Room 101 - Detail (42-1)" and "... (42-7)".
				var exisingViewsForRoom = existingViews.Where (viewInfo => regexp.IsMatch (viewInfo.ViewName)).ToList ();

				//First "primary" view
				var viewId = string.Format ("({0}-1)", galtenixRoom.Id);
				// EndsWith means the tag must end the view name. A matched view is removed from
				// the list so the leftover loop does not add it twice.
				var existingViewInfo = exisingViewsForRoom.FirstOrDefault (viewInfo => viewInfo.ViewName.EndsWith (viewId));

				if (existingViewInfo != null) {
					var viewInformationForPicture = new ViewImageExport (existingViewInfo, galtenixRoom, 1) {
						DeleteAfterUpload = false
					};
					retVal.Add (viewInformationForPicture);
					exisingViewsForRoom.Remove (existingViewInfo);
				} else {
					var viewName = string.Format ("Room {0} - Detail {1}", revitRoom.Number, viewId);
					// A padding of 2 (in model units) widens the crop box around the room.
					var view = CreateRoomDetailPlanView (revitRoom, ViewFamily.FloorPlan, viewName, viewTemplateExists, "galtenix-detail-view-template", 2, data, options);
					var viewInformationForPicture = new ViewImageExport (new RevitUtils.ViewInfo (view.Id, view.Name), galtenixRoom, 1) {
						DeleteAfterUpload = !options.DoNotDeleteViews
					};
					retVal.Add (viewInformationForPicture);
				}

				//First find for keyplan view
				viewId = string.Format ("({0}-2)", galtenixRoom.Id);
				existingViewInfo = exisingViewsForRoom.FirstOrDefault (viewInfo => viewInfo.ViewName.EndsWith (viewId));

				if (existingViewInfo != null) {
					var viewInformationForPicture = new ViewImageExport (existingViewInfo, galtenixRoom, 2) {
						DeleteAfterUpload = false
					};
					retVal.Add (viewInformationForPicture);
					exisingViewsForRoom.Remove (existingViewInfo);
				} else if (options.GenerateKeyPlanView) { // Only generate if we want to
					var viewName = string.Format ("Room {0} - Key Plan {1}", revitRoom.Number, viewId);
					var view = CreateKeyPlanView (revitRoom, viewName, keyPlanViewTemplateExists, "galtenix-key-plan-view-template", 2, data);
					var viewInformationForPicture = new ViewImageExport (new RevitUtils.ViewInfo (view.Id, view.Name), galtenixRoom, 2) {
						DeleteAfterUpload = !options.DoNotDeleteViews
					};
					retVal.Add (viewInformationForPicture);
				}


				//First find for ceiling detail view
				viewId = string.Format ("({0}-4)", galtenixRoom.Id);
				existingViewInfo = exisingViewsForRoom.FirstOrDefault (viewInfo => viewInfo.ViewName.EndsWith (viewId));

				if (existingViewInfo != null) {
					var viewInformationForPicture = new ViewImageExport (existingViewInfo, galtenixRoom, 4) {
						DeleteAfterUpload = false
					};
					retVal.Add (viewInformationForPicture);
					exisingViewsForRoom.Remove (existingViewInfo);
				} else if (options.GenerateDetailCeilingPlanView) { // Only generate if we want to
					var viewName = string.Format ("Room {0} - Ceiling Detail {1}", revitRoom.Number, viewId);
					var view = CreateRoomDetailPlanView (revitRoom, ViewFamily.CeilingPlan, viewName, detailCeilingViewTemplateExists, "galtenix-detail-ceiling-plan-view-template", 2, data, options);

					// Unlike the helper, which clears the underlay, the ceiling view is given the
					// room's own level as its underlay.
					var parameter = view.get_Parameter (BuiltInParameter.VIEW_UNDERLAY_ID);
					parameter.Set (revitRoom.Level.Id);

					var viewInformationForPicture = new ViewImageExport (new RevitUtils.ViewInfo (view.Id, view.Name), galtenixRoom, 4) {
						DeleteAfterUpload = !options.DoNotDeleteViews
					};
					retVal.Add (viewInformationForPicture);
				}

				//Then we add all other existing views of this room, keeping them after upload
				foreach (var leftOverViewInfo in exisingViewsForRoom) {
					// The position is parsed from the first capture group; for example, "(42-7)"
					// yields 7.
					var matchPosition = Convert.ToInt32 (regexp.Match (leftOverViewInfo.ViewName).Groups [1].Captures [0].Value);

					var viewInformationForPicture = new ViewImageExport (leftOverViewInfo, galtenixRoom, matchPosition) {
						DeleteAfterUpload = false
					};
					retVal.Add (viewInformationForPicture);
				}
			}
			return retVal;
		}

		/// <summary>
		/// When the active view is a floor plan, a floor plan is wanted and the object filter is
		/// current-level or selected, the active view is duplicated with detailing. Otherwise a new
		/// plan is created on the room's level from the first view family type of the requested
		/// family. Such a new plan gets the template, the annotation-crop value and a cleared
		/// underlay. In every case the view is then named and cropped around the room.
		/// </summary>
		static View CreateRoomDetailPlanView (SpatialElement revitRoom, ViewFamily viewType, string viewName, bool viewTemplateExists, string viewTemplateName, int padding, IRevitCommandData data, SyncViewModel.SyncConfig options)
		{
			/*
			 * http://thebuildingcoder.typepad.com/blog/2013/10/view-templates-and-visibility-states.html#8
			 * We use a built in transaction, so don't start another one
			 */
			var vftAreaPlans = from elem in new FilteredElementCollector (data.Document).OfClass (typeof (ViewFamilyType))
			                   let vft = elem as ViewFamilyType
			                   where vft.ViewFamily == viewType
			                   select vft;

			View activeView = data.Document.ActiveView;
			ViewPlan galtenixView;

			if (activeView.ViewType == ViewType.FloorPlan && viewType == ViewFamily.FloorPlan) {
				// The selected filter's index is cast to the filter enum to decide between
				// duplicating and creating a view.
				if ((RevitObjectFilter.RevitObjectFilterType)options.ViewModel.SelectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel || (RevitObjectFilter.RevitObjectFilterType)options.ViewModel.SelectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllSelected) {
					// Duplicate view is only available for floor plan. Use other method for other plans
					ElementId newViewId = activeView.Duplicate (ViewDuplicateOption.WithDetailing);
					galtenixView = data.Document.GetElement (newViewId) as ViewPlan;
				} else { // Make sure we don't display all the other rooms as we're not in "viewFilterLevel"
					// Crate a new view plan:
					galtenixView = ViewPlan.Create (data.Document, vftAreaPlans.First ().Id, revitRoom.Level.Id);
					ApplyViewTemplate (galtenixView, viewTemplateExists, viewTemplateName, data);

					Parameter crop = galtenixView.get_Parameter (BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE);
					if (crop != null && !crop.IsReadOnly) {
						crop.Set (4095);
					}

					Parameter hideAtThisView = galtenixView.get_Parameter (BuiltInParameter.VIEW_UNDERLAY_ID);
					if (hideAtThisView != null && !hideAtThisView.IsReadOnly) {
						hideAtThisView.Set (ElementId.InvalidElementId);
					}
				}

			} else {
				//Just create ne new one
				galtenixView = ViewPlan.Create (data.Document, vftAreaPlans.First ().Id, revitRoom.Level.Id);
				ApplyViewTemplate (galtenixView, viewTemplateExists, viewTemplateName, data);

				Parameter crop = galtenixView.get_Parameter (BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE);
				if (crop != null && !crop.IsReadOnly) {
					crop.Set (4095);
				}

				Parameter hideAtThisView = galtenixView.get_Parameter (BuiltInParameter.VIEW_UNDERLAY_ID);
				if (hideAtThisView != null && !hideAtThisView.IsReadOnly) {
					hideAtThisView.Set (ElementId.InvalidElementId);
				}
			}

			galtenixView.Name = viewName;

			// A null bounding box leaves the crop box unchanged, but the crop is still turned on
			// and made visible.
			BoundingBoxXYZ bb = revitRoom.get_BoundingBox (galtenixView);
			ApplyDetaildViewByBoundingBox (padding, bb, galtenixView);

			return galtenixView;

		}

		/// <summary>
		/// Example: a room box from (10,20) to (30,40) with padding 2 gives a crop box from
		/// (8,18,0) to (32,42,0).
		/// </summary>
		private static void ApplyDetaildViewByBoundingBox (int padding, BoundingBoxXYZ bb, View view)
		{
			if (bb != null) {
				var cropBox = new BoundingBoxXYZ ();
				cropBox.Max = new XYZ (bb.Max.X + padding, bb.Max.Y + padding, 0.0);
				cropBox.Min = new XYZ (bb.Min.X - padding, bb.Min.Y - padding, 0.0);

				view.CropBox = cropBox;
			}
			view.CropBoxActive = true;
			view.CropBoxVisible = true;
		}

		/// <summary>
		/// Returns the first view template whose name matches exactly, or null when there is none.
		/// </summary>
		private static View GetViewTemplateByName (string name, IRevitCommandData data)
		{
			var views = new FilteredElementCollector (data.Document);
			return views.OfClass (typeof (View)).OfType<View> ().Where (view => view.IsTemplate).FirstOrDefault (view => view.Name == name);
		}

		/// <summary>
		/// Does nothing when the flag is false or the template is missing. Otherwise it assigns the
		/// template both through the VIEW_TEMPLATE parameter, when writable, and through
		/// ViewTemplateId.
		/// </summary>
		private static void ApplyViewTemplate (View view, bool viewTemplateExists, string viewTemplateName, IRevitCommandData data)
		{
			if (viewTemplateExists) {
				var viewTemplate = GetViewTemplateByName (viewTemplateName, data);
				if (viewTemplate != null) {
					var paramId = view.get_Parameter (BuiltInParameter.VIEW_TEMPLATE);
					if (paramId != null && !paramId.IsReadOnly)
						paramId.Set (viewTemplate.Id);
					view.ViewTemplateId = viewTemplate.Id;
				}
			}
		}

		/// <summary>
		/// Creates a floor plan on the room's level and crops it to the extent of the walls it
		/// shows plus padding. It then draws the room's closed-shell faces as analysis results with
		/// one constant value and applies a named display style, so the room stands out in a single
		/// colour.
		/// </summary>
		static View CreateKeyPlanView (SpatialElement room, string viewName, bool viewTemplateExists, string viewTemplateName, int padding, IRevitCommandData data)
		{
			var vftAreaPlans = from elem in new FilteredElementCollector (data.Document).OfClass (typeof (ViewFamilyType))
			                   let vft = elem as ViewFamilyType
			                   where vft.ViewFamily == ViewFamily.FloorPlan
			                   select vft;

			// Crate a new view plan:
			var view = ViewPlan.Create (data.Document, vftAreaPlans.First ().Id, room.Level.Id);

			view.Name = viewName;
			if (view == null) {
				throw new System.ApplicationException ("Unable to create a new view plan {0}, {1}".FormatWith (viewName, ViewPlanType.FloorPlan));
			}

			view.CropBoxActive = true;
			view.CropBoxVisible = true;

			ApplyViewTemplate (view, viewTemplateExists, viewTemplateName, data);

			Parameter crop = view.get_Parameter (BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE);
			if (crop != null && !crop.IsReadOnly) {
				crop.Set (4095);
			}
			Parameter hideAtThisView = view.get_Parameter (BuiltInParameter.VIEW_UNDERLAY_ID);
			if (hideAtThisView != null && !hideAtThisView.IsReadOnly) {
				hideAtThisView.Set (ElementId.InvalidElementId);
			}

			// Regeneration is needed before collecting the walls visible in the view and reading
			// their bounding boxes.
			data.Document.Regenerate ();

			// These sentinels survive when no wall yields a bounding box; maxX then still equals
			// double.MinValue, and the check below leaves the crop box alone.
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			double minX = double.MaxValue;
			double minY = double.MaxValue;

			var viewPlanId = view.Id;
			if (FilteredElementCollector.IsViewValidForElementIteration (data.Document, viewPlanId)) {
				var wallCollection = new FilteredElementCollector (data.Document, viewPlanId).OfClass (typeof (Wall)).ToElements ();

				foreach (var ele in wallCollection) {
					var bb = ele.get_BoundingBox (view);
					if (bb != null) {
						maxX = Math.Max (maxX, bb.Max.X);
						maxY = Math.Max (maxY, bb.Max.Y);
						minX = Math.Min (minX, bb.Min.X);
						minY = Math.Min (minY, bb.Min.Y);
					}
				}
				//Just in case no walls are present
				if (Math.Abs (maxX - double.MinValue) > 0.01) {
					var cropBox = new BoundingBoxXYZ ();
					cropBox.Max = new XYZ (maxX + padding, maxY + padding, 0.0);
					cropBox.Min = new XYZ (minX - padding, minY - padding, 0.0);

					view.CropBox = cropBox;
				}
			}

			// An existing manager is reused; otherwise one is created with a single measurement
			// per point.
			SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager (view) ?? SpatialFieldManager.CreateSpatialFieldManager (view, 1);

			var spatialFieldSchemaId = sfm.GetRegisteredResults ();
			int currentSchemaId = 0;
			string schemaName = "galteNix key plan";
			bool schemaNMatchFound = false;
			// Looking the schema up by name lets repeated runs reuse one registered result instead
			// of registering a new one each time.
			foreach (int schemaId in spatialFieldSchemaId) {
				if (sfm.GetResultSchema (schemaId).Name == schemaName) {
					schemaNMatchFound = true;
					currentSchemaId = schemaId;
					break;
				}
			}

			if (!schemaNMatchFound) {
				var newSchema = new AnalysisResultSchema (schemaName, "Analysis shema used for highlighting elements for key plans");
				currentSchemaId = sfm.RegisterResult (newSchema);
			}

			// The room's bounding-box transform is used to place each face primitive in the view.
			var roomBB = room.get_BoundingBox (view);

			GeometryElement solidGeometry;
			// Only Room and Space are supported; any other spatial element throws and ends the key
			// plan creation.
			if (room is Room) {
				solidGeometry = (room as Room).ClosedShell;
			} else if (room is Space) {
				solidGeometry = (room as Space).ClosedShell;
			} else {
				throw new NotSupportedException ("Can only create key plan for room or space");
			}

			// Faces are added only when both the closed shell and the bounding box exist;
			// otherwise the view gets no overlay.
			if (solidGeometry != null && roomBB != null)
				foreach (var vec in solidGeometry)
					if (vec is Solid) {
						foreach (Face f in (vec as Solid).Faces) {
							// Each face gets one sample point taken from its UV bounding box,
							// carrying the value 10.
							int index = sfm.AddSpatialFieldPrimitive (f, roomBB.Transform);

							var uvPts = new List<UV> ();

							BoundingBoxUV bb = f.GetBoundingBox ();
							UV min = bb.Max;

							uvPts.Add (new UV (min.U, min.V));

							FieldDomainPointsByUV pnts = new FieldDomainPointsByUV (uvPts);

							var doubleList = new List<double> ();
							var valList = new List<ValueAtPoint> ();
							// Every face gets the same value, so the whole shell is drawn in one
							// colour of the style.
							doubleList.Add (10);
							valList.Add (new ValueAtPoint (doubleList));
							FieldValues values = new FieldValues (valList);

							sfm.UpdateSpatialFieldPrimitive (index, pnts, values, currentSchemaId);
						}
					}
			// The style is found or created by name and then assigned to the view so the overlay
			// shows with these colours.
			var displayStyle = GetOrCreateRoomKeyPlanAnalysisDisplayStyle (10, "galtenix-key-plan-highlight-style", data);
			view.AnalysisDisplayStyleId = displayStyle.Id;

			return view;
		}

		/// <summary>
		/// Returns the first display style with the given name. If there is none, it creates one
		/// with solid colour ranges from red (minimum) to black (maximum), no grid lines, two
		/// legend steps and the legend hidden.
		/// </summary>
		static AnalysisDisplayStyle GetOrCreateRoomKeyPlanAnalysisDisplayStyle (double maxVal, string name, IRevitCommandData data)
		{
			AnalysisDisplayStyle displayStyle = null;

			var fec = new FilteredElementCollector (data.Document);
            var dataAis = fec.OfClass(typeof(AnalysisDisplayStyle)).ToElements();
			var aisForGaltenixKeyPlans = dataAis.Where (element => element.Name == name);

			// Creation happens only on first use in a document; later runs reuse the stored style.
			if (aisForGaltenixKeyPlans.Count () == 0) {
				var analysisDisplayColoredSurfaceSettings = new AnalysisDisplayColoredSurfaceSettings ();
				analysisDisplayColoredSurfaceSettings.ShowGridLines = false;

				var analysisDisplayColorSttings = new AnalysisDisplayColorSettings ();

				var cMin = new Autodesk.Revit.DB.Color (255, 0, 0); // red
				var cMax = new Autodesk.Revit.DB.Color (0, 0, 0); // black
				analysisDisplayColorSttings.MaxColor = cMax;
				analysisDisplayColorSttings.MinColor = cMin;
				analysisDisplayColorSttings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;

				var analysisDisplayLegendSettings = new AnalysisDisplayLegendSettings ();
				analysisDisplayLegendSettings.NumberOfSteps = 2;
				analysisDisplayLegendSettings.Rounding = 0.05;
				analysisDisplayLegendSettings.ShowDataDescription = false;
				analysisDisplayLegendSettings.ShowLegend = false;

				//Make Galtenix color settings
				displayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle (data.Document, name, analysisDisplayColoredSurfaceSettings, analysisDisplayColorSttings, analysisDisplayLegendSettings);
			} else {
				displayStyle = aisForGaltenixKeyPlans.Cast<AnalysisDisplayStyle> ().ElementAt (0);
			}

			return displayStyle;
		}
	}
}
