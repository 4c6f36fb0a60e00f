/*
 * Holds the options for importing images from a folder. The dialog only sets up its XAML, and the
 * view model holds the state. OK stays disabled until a folder has been picked in a folder
 * browser. OK closes with DialogResult true and Cancel with false, and the remaining settings are
 * plain properties read after the dialog closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Syntax;

namespace Desktop.Common.Images.Dialogs
{
	public partial class ImageImportDialog
	{
		public ImageImportDialog()
		{
			InitializeComponent();
		}
	}

	public class ImageImportDialogViewModel : ViewModelBase
	{
		private string selectedFolder;

		/// <summary>
		/// The identifiers list must not be empty, because First throws InvalidOperationException
		/// on an empty list. The first entry becomes the default choice.
		/// </summary>
		public ImageImportDialogViewModel(List<string> identifiers)
		{
			Identifiers = identifiers;
			SelectedIdentifier = identifiers.First();

			OkCommand = new DelegateCommand(Ok);
			CancelCommand = new DelegateCommand(Cancel);
			SelectFolderCommand = new DelegateCommand(SelectFolder);
		}

		public ICommand SelectFolderCommand { get; private set; }

		public ICommand OkCommand { get; private set; }

		public ICommand CancelCommand { get; private set; }

		/// <summary>
		/// Derived from SelectedFolder, so it is true for any non-empty path. Null or an empty
		/// string keeps OK disabled.
		/// </summary>
		public bool OkEnabled => !string.IsNullOrEmpty(SelectedFolder);

		public string SelectedFolder
		{
			get { return selectedFolder; }
			set
			{
				selectedFolder = value;
				// OkEnabled has no setter of its own, so this setter must raise its change notice
				// too, or the OK button would never become enabled.
				Notify(nameof(OkEnabled));
				Notify(nameof(SelectedFolder));
			}
		}

		public bool IncludeSubFolders { get; set; }

		public string SplitOn { get; set; }

		public List<string> Identifiers { get; set; }

		public string SelectedIdentifier { get; set; }

		public bool DeleteExistingImages { get; set; }

		public string ImageComment { get; set; }

		/// <summary>
		/// The folder browser is disposed by the using block. If the user cancels, the previously
		/// selected folder is left unchanged.
		/// </summary>
		private void SelectFolder(object args)
		{
			using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
			{
				if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					SelectedFolder = fbd.SelectedPath;
				}
			}
		}

		private void Ok(object args)
		{
			DialogResult = true;
			Close();
		}

		private void Cancel(object args)
		{
			DialogResult = false;
			Close();
		}
	}
}
