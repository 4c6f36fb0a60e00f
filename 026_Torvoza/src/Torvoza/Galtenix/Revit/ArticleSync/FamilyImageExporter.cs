/*
 * Renders preview images of Revit family types and uploads them to their linked articles. For each
 * editable, non-in-place family, Export opens a family document and gathers views of the types
 * chosen in the options. It can also add a generated 3D view inside a transaction, then has
 * GenerateImages export the views as PNG files to a temporary folder. The files are uploaded and
 * deleted, then the transaction is rolled back and the document closed unsaved, leaving the family
 * unchanged.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Desktop.Common.Registry;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
	public class FamilyImageExporter
	{
		/// <summary>
		/// The upload flags can only be set from outside; GetViewTypes turns them into floor plan
		/// and 3D view types, or an empty list when both are off.
		/// </summary>
		public class Options
		{
			public bool DeleteExistingImagesInDb { get; set; }

			public bool GenerateNew3DView { get; set; }

			public bool UploadExisting2DViews { private get; set; }

			public bool UploadExisting3DViews { private get; set; }

			public IEnumerable<ViewType> GetViewTypes()
			{
				var types = new List<ViewType>();

				if (UploadExisting2DViews)
					types.Add(ViewType.FloorPlan);

				if (UploadExisting3DViews)
					types.Add(ViewType.ThreeD);

				return types;
			}
		}

		private readonly IUserPreferenceService userPreferenceService;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

		public FamilyImageExporter(IUserPreferenceService userPreferenceService, IDbItemBuilderFactory itemMapperBuilderFactory)
		{
			this.userPreferenceService = userPreferenceService;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
		}

		public void Export(IList<LinkedItemBase<RevitElementType, Domain.Article>> linkedItems, SyncOptions options)
		{
			var uploadService = Desktop.Common.Images.Services.ImageUploadServiceResolver.Instance.GetUploadServiceFor(
				typeof(Domain.Article), this.itemMapperBuilderFactory, this.userPreferenceService);

            // Clearing runs once for all linked articles before any upload, so freshly exported
            // images are not removed.
            if (options.DeleteExistingImagesInDb)
			{
				var articleIds = linkedItems.Select(l => l.GaltenixItem.Id);
                uploadService.Service.DeleteAllImages(articleIds, new SqlExecuter());
			}

			foreach (var linkedItem in linkedItems)
			{
				var fs = linkedItem.ExternalElement.RevitElement as FamilySymbol;
				if (fs == null || fs.Family.IsInPlace || !fs.Family.IsEditable)
				{
					continue;
				}

                var doc = fs.Family.Document.EditFamily(fs.Family);
				Transaction transaction = null;
				try
				{

                var views = RevitUtils.GetViewInfos(doc, options.GetViewTypes());

				if (options.GenerateNew3DView)
				{
					transaction = new Transaction(doc);
					transaction.Start("Generate 3D family view for galteNix");
					var view = RevitUtils.Generate3DView(doc);
					views.Add(RevitUtils.ViewInfo.Create(view));
				}

				// generate export of selected views
				var toReUpload = GenerateImages(views, doc).ToArray();

				// upload exported new files 
				toReUpload.ForEach(file => uploadService.UploadNewImage(file, linkedItem.GaltenixItem, new SqlExecuter()));

				// remove all exported files from temp folder
				toReUpload.ForEach(file => FileSystemHelper.TryDelete(file));

				// Rolling back discards the generated 3D view; it comes after the uploads because
				// the view must exist while images are exported.
				transaction?.RollBack();
				}
				finally
				{
					transaction?.Dispose();
					doc.Close(false);
				}
			}
		}

		private static IEnumerable<string> GenerateImages(IList<RevitUtils.ViewInfo> views, Document doc)
		{
			// With no exportable view, an empty set returns before the folder is touched or
			// ExportImage is called.
			if (!views.Any(v => v.CanBeExported))
				return new string[0];
			var viewsToExport = views.Where(v => v.CanBeExported).Select(v => v.ViewId).ToList();

			var path = Path.Combine(Path.GetTempPath(), @"galtenix_revit_image_export");
			try
			{
				// The folder is wiped and recreated on each call, so the returned file list holds
				// only this family's images. An IOException is shown to the user and the export
				// still goes ahead.
				if (Directory.Exists(path))
				{
					FileSystemHelper.ForceDeleteDirectory(path);
				}
				Directory.CreateDirectory(path);
			}
			catch (IOException e)
			{
				MessageBox.Show(e.Message);
			}

			var options = new ImageExportOptions
			{
				PixelSize = Registry.ReadInt(Registry.Key.ExportImageSize, 800),
				ExportRange = ExportRange.SetOfViews,
				FilePath = Path.Combine(path, "export"),
				HLRandWFViewsFileType = ImageFileType.PNG,
				ShadowViewsFileType = ImageFileType.PNG,
				ZoomType = ZoomFitType.FitToPage,
				ImageResolution = ImageResolution.DPI_150,
				FitDirection = FitDirectionType.Horizontal,
			};
			options.SetViewsAndSheets(viewsToExport);

			try
			{
				doc.ExportImage(options);
			}
			catch (Autodesk.Revit.Exceptions.InvalidOperationException ioe)
			{
				// Viewer mode is recognized only by this exact message text, and other
				// invalid-operation errors are rethrown unchanged. Argument and internal Revit
				// errors are wrapped with their message.
				if (ioe.Message == "Exporting is not allowed in the current application mode.")
				{
					throw new GaltenixException("Unable to export images in Viewer mode", ioe);
				}

				throw;
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException ae)
			{
				throw new GaltenixException(ae.Message, ae);
			}
			catch (InternalException ie)
			{
				throw new GaltenixException(ie.Message, ie);
			}

			return Directory.GetFiles(path).ToList();
		}
	}
}
