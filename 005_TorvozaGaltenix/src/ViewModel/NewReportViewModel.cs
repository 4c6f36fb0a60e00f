/*
 * Edits a Report before it is saved. The dialog switches between an internal stylesheet path and a
 * custom XSL file. The report's original XslPath is kept in xslpath so that turning
 * InternalTemplate back on can restore it after a file selection blanked it. The template flags
 * call RaiseCanExecuteChanged on the OK command, whose CanSave asks for a non-empty source that
 * fits the chosen mode. TopFolders offers the non-report children of the given top folder.
 */
namespace Torvoza.Galtenix.ViewModel {
	using System.Linq;
	using Torvoza.Galtenix.Classes;
	using Frontend.WPF.ViewModel;
	using Frontend.Infrastructure.Commands;
	using Microsoft.Win32;
	using System.Windows.Media;
	using Frontend.Infrastructure.Images;
	using Desktop.Common;
	using System.Collections.Generic;


	public class NewReportViewModel : ViewModelBase {
		#region Members
		private readonly ReportLevel topFolder;
		private readonly DelegateCommand okCommand;
		private readonly string xslpath;
		#endregion Members

		public NewReportViewModel(Report report, ReportLevel topcustomFolder) {
			Report = report;
			topFolder = topcustomFolder;
			this.okCommand = new DelegateCommand(OK, CanSave);
			xslpath = Report.XslPath;
			// InternalTemplate starts true when the report already has a stylesheet path, and
			// CustomTemplate is always set to its opposite.
			CustomTemplate = !(InternalTemplate = Report.XslPath != string.Empty);
		}
		#region Properties
		public DelegateCommand SelectXslFileCommand {
			get {
				// Each read of this property returns a new command instance.
				return new DelegateCommand(SelectedXslFile);
			}
		}

		public DelegateCommand SelectDesignFileCommand {
			get {
				return new DelegateCommand(SelectedDesignFile);
			}
		}
		public bool CanChooseCustom {
			get {
				return !string.IsNullOrEmpty(xslpath);
			}
		}

		public DelegateCommand OKCommand {
			get {
				return okCommand;
			}
		}

		public Report Report { get; private set; }

		private bool internalTemplate;
		public bool InternalTemplate {
			get {
				return internalTemplate;
			}
			set {
				internalTemplate = value;
				if(value) {
					// Both file-selection methods blank Report.XslPath, so choosing the internal
					// template again restores the path captured at construction.
					Report.XslPath = xslpath;
				}
				okCommand.RaiseCanExecuteChanged();
            }
		}

	    private bool customTemplate;
	    public bool CustomTemplate {
	        get {
	            return customTemplate;
	        }
	        set {
	            customTemplate = value;
                okCommand.RaiseCanExecuteChanged();
	        }
	    }

		public bool Shared {
			get {
				return Report.Shared;
			}
			set {
				Report.Shared = value;
				// A report that is not shared is detached from its parent folder.
				if(!value && Report.Parent != null) {
					Report.Parent = null;
				}
				OnPropertyChanged("Shared");
			}
		}

		public IEnumerable<ReportLevel>TopFolders {
			get {
				// Filters out Report entries, leaving only folder levels.
				return topFolder.ChildrenArray.Cast<ReportLevel>().Where(l => !(l is Report));
			}
		}

		public ImageSource FolderImage {
			get {
				return VOIcons.GetIcon("IDT_FOLDER2", 16).ToImageSource();
			}
		}
		#endregion Properties

		#region Methods
		public void SelectedXslFile(object value) {
			var dialog = new OpenFileDialog {DefaultExt = ".xsl", Filter = "Stylesheets (.xsl)|*.xsl"};

			bool? result = dialog.ShowDialog();
			if(result == true) {
				Report.XslTemplateFileName = dialog.FileName;
				Report.XslPath = string.Empty;
				CustomTemplate = true;
				InternalTemplate = false;
				okCommand.RaiseCanExecuteChanged();
			}
		}

		public void SelectedDesignFile(object value) {
			var dialog = new OpenFileDialog();

			bool? result = dialog.ShowDialog();
			// Only the design file name is set here. CanSave still needs XslTemplateFileName in
			// custom mode, so OK is not enabled unless an XSL file was chosen as well.
			if(result == true) {
				Report.DesignTemplateFileName = dialog.FileName;
				Report.XslPath = string.Empty;
				CustomTemplate = true;
				InternalTemplate = false;
			}
		}

		public void OK(object value) {
			Close();
			Report.Save();
			DialogResult = true;
			OnPropertyChanged("DialogResult");
		}

		private bool CanSave(object value) {
		    // && binds tighter than ||. For example, a custom template with the XSL file "a.xsl"
		    // passes even though XslPath is empty, while an internal template whose XslPath is
		    // empty does not.
		    return InternalTemplate && !string.IsNullOrEmpty(Report.XslPath) || CustomTemplate && !string.IsNullOrEmpty(Report.XslTemplateFileName);
		}
		#endregion Methods
	}
}
