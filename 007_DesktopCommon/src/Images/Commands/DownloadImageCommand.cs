/*
 * Writes the single selected image's stored bytes to a file the user picks in a save dialog. The
 * command is enabled only for exactly one selected image and needs no permission.
 */
using System.Linq;
using Frontend.Infrastructure.Notification;
using Microsoft.Win32;
using System.IO;
using Desktop.Common.Commands;
using Desktop.Common.Images.Services;
using Domain;
using File = System.IO.File;
using Languages;

namespace Desktop.Common.Images.Commands
{
    public class DownloadImageCommand : DesktopCommand
    {
        public DownloadImageCommand(Mediator scope) : base(scope)
        {
            Title = Language.GetLang("LANG_SAVE");
            this.RefreshCanExecuteWhenSelectionChange<Image>();
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            return Scope.For<Image>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            var presentationImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            if (presentationImage == null)
                return;

			string uploadFileSystemPath = AskForPath();
			// A cancelled dialog yields null, which skips the write. The bytes are written
			// unchanged and any existing file at the path is overwritten.
			if (!string.IsNullOrEmpty(uploadFileSystemPath))
				File.WriteAllBytes(uploadFileSystemPath, presentationImage.Data);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
		}

		/// <summary>
		/// The filter only offers a .png name. The image data is not converted to PNG.
		/// </summary>
		private static string AskForPath()
		{
			using (var fileDialog = new System.Windows.Forms.SaveFileDialog { Filter = "PNG " + Language.GetLang("LANG_PICTURES") + " (*.png)|*.png" })
			{
				if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					return fileDialog.FileName;
			}
			return null;
		}
	}
}
