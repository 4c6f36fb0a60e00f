/*
 * Lets the user pick image files and uploads each one to every selected entity of the type that
 * owns the image pane. ExecuteCore resolves the upload service and the selection through
 * ImageCommandBase, then SelectAndAddImagesToEntities opens the file dialog through SelectFiles.
 * SelectFiles calls back only when the dialog is confirmed and no file is over the size limit.
 * Each upload callback raises the Image add event, selects the new image and marks its file as
 * done. Files still unmarked when the loops return are listed in one error message.
 */
using Frontend.Infrastructure.Images;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Images.Services;
using Domain;
using Frontend.Infrastructure;
using Languages;

namespace Desktop.Common.Images.Commands
{
	public class AddImageCommandBase : ImageCommandBase
	{
		private readonly IUserPermission userPermission;
		private readonly ISqlExecuter sqlExecuter;
		private readonly IMessageBoxService messageBoxService;
		public AddImageCommandBase(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter,
			IMessageBoxService messageBoxService, IImageUploadServiceResolver imageServiceResolver, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory dbItemMapperBuilderFactory)
			: base(scope, imageServiceResolver, dbItemMapperBuilderFactory, userPreferenceService, userPermission)
		{
			this.userPermission = userPermission;
			this.sqlExecuter = sqlExecuter;
			this.messageBoxService = messageBoxService;
			Title = Language.GetLang("LANG_UPLOAD_IMAGES");
			// CanExecute depends on the selection of whichever entity type has focus, so it is
			// re-evaluated when the selection of any of these types changes, and when focus moves.
			this.RefreshCanExecuteWhenSelectionChange<Article>();
			this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
			this.RefreshCanExecuteWhenSelectionChange<TemplateOccurrence>();
			this.RefreshCanExecuteWhenSelectionChange<Product>();
			this.RefreshCanExecuteWhenSelectionChange<Room>();
			this.RefreshCanExecuteWhenSelectionChange<RoomTemplate>();
			this.RefreshCanExecuteWhenSelectionChange<RoomLevel>();
			this.RefreshCanExecuteWhenSelectionChange<ProjectEntity>();
			RefreshCanExecuteWhenFocusChange();
		}

		public override string Title { get; }
		/// <summary>
		/// Only files strictly larger than this are rejected, so a file of exactly 31457280 bytes
		/// is accepted.
		/// </summary>
		private const int FilesizeThreshold = 31457280; // 30 * 1024 * 1024

		protected override bool CanExecuteCore(object parameter)
		{
			// True only when the focused entity type has a non-empty selection and every selected
			// entity allows image manipulation for the current user.
			return CanManipulateImageForSelectionOfFocusedEntityType();
		}

		protected override void ExecuteCore(object parameter)
		{
			var imageService = GetImageUploadServiceOfFocusedEntityType();
			var selectedEntities = GetSelectedEntitiesOfFocusedEntityType().AsList();
			SelectAndAddImagesToEntities(selectedEntities, imageService);
		}

		protected void SelectAndAddImagesToEntities(IEnumerable<ISupportImage> entities, IImageUploadService imageService)
		{
			// Stays empty when the dialog is cancelled or a file is too big, so in those cases no
			// failure message appears.
			List<string> remainingFiles = new List<string>();
			SelectFiles(fileNames =>
			{
				remainingFiles = fileNames.ToList();
				fileNames.ForEach(fileName =>
				{
					entities.ForEach(entity => imageService.UploadNewImage(fileName, entity, image =>
					{
						Scope.For<Image>().Add.FireAfter(image);
						Scope.For<Image>().Selection.Set(image);
						// Removal happens on the first successful upload of a file to any entity.
						// With two entities, the second callback's Remove finds nothing and
						// returns false, so a file counts as done once any one entity accepted it.
						remainingFiles.Remove(fileName);
					}, sqlExecuter));
				});
			});

			// Only files whose upload callback has not run by the time the loops above return are
			// reported, joined one per line.
			if (remainingFiles.Any())
				messageBoxService.Stop(Language.GetLang("LANG_IMAGE_UPLOAD_FAILED").FormatWith(string.Join(Environment.NewLine, remainingFiles)), Language.GetLang("LANG_ERROR"));
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck> {
				new HasAtLeastLimitedEquipmentPermission(userPermission)
			};
		}

		private void SelectFiles(Action<List<string>> onFileNamesSelected)
		{
			using (System.Windows.Forms.OpenFileDialog fileDialog =
				new System.Windows.Forms.OpenFileDialog { Filter = "Image files|*.JPG;*.JPEG;*.GIF;*.BMP;*.TIFF;*.TIF;*.PNG",
                    Multiselect = true})
			{
				// On cancel the callback is never invoked.
				if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return;

				// The query is lazy and is evaluated by the loop below. The first oversized file
				// shows a message and returns, so nothing is uploaded and only that one file is
				// named. For example, picking 40 MiB and 50 MiB files reports just the first.
				var oversizedFiles = fileDialog.FileNames.Where(fileName => new FileInfo(fileName).Length > FilesizeThreshold);
				foreach (var file in oversizedFiles)
				{
					messageBoxService.Stop(Language.GetLang("LANG_IMAGE_FILE_TOO_BIG").FormatWith(file), Language.GetLang("LANG_ERROR"));
					return;
				}

				onFileNamesSelected(fileDialog.FileNames.ToList());
			}
		}
	}
}
