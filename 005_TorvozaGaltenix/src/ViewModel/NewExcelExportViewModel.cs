/*
 * Edits an ExcelExport's configuration: its name and, optionally, a template workbook with a
 * sheet, a start cell and a header flag. The constructor copies the stored settings into editable
 * properties. When a template exists, it makes sure a temporary copy is on disk and reads its
 * sheet names through Excel. SelectTemplateFile loads a new workbook into memory and refreshes the
 * sheet list. OK writes the properties back, saves the export and closes the dialog, and it can
 * run only while Name is non-empty.
 */
namespace Torvoza.Galtenix.ViewModel {
    using Language = Languages.Language;
	using Classes.Excel;
	using ExcelExport = Torvoza.Galtenix.Classes.Excel.ExcelExport;
	using File = System.IO.File;
	using System.Windows;
	using Microsoft.Win32;
	using Languages;
	using Integration.Office;
	using Infrastructure;
	using System.IO;
	using Frontend.WPF.ViewModel;
	using Frontend.Infrastructure.Commands;
	using Domain;
	using Torvoza.Galtenix.View;


	public class NewExcelExportViewModel : ViewModelBase {

		public NewExcelExportViewModel(ExcelExport export) {
			this.export = export;
			ExportConfiguration exportConfig = this.export.ExportConfiguration;
			name = exportConfig.Name;
			if(exportConfig.TemplateFile != null) {
				templateFile = exportConfig.TemplateFile;
				TemplateFileName = exportConfig.TemplateFileName;
				SelectedSheet = exportConfig.SheetNumber;
				DataStartCell = exportConfig.DataStartCell;
				SkipWritingColumnHeaders = exportConfig.SkipWritingColumnHeaders;
				UseTemplateFile = true;
				// Sheet names are read from a file path, so a stored template that has not yet
				// been written out is first copied to a temporary file and that path is remembered
				// in the configuration.
				if(string.IsNullOrEmpty(exportConfig.PathToSavedTemplateFile)) {
					exportConfig.PathToSavedTemplateFile = SaveTemplateFileLocally(templateFile);
				}
				// Passing false keeps the SelectedSheet just copied from the configuration instead
				// of resetting it to the first sheet.
				ReadSheetNames(exportConfig.PathToSavedTemplateFile, false);
			}
			okCommand = new DelegateCommand(OK, CanSave);
			selectTemplateFileCommand = new DelegateCommand(SelectTemplateFile);
		}

		private readonly ExcelExport export;
		private readonly DelegateCommand okCommand;
		private readonly DelegateCommand selectTemplateFileCommand;
		private string name;
		/// <summary>
		/// Holds the template workbook's whole content in memory. It comes from the configuration
		/// or from the last successful file selection, and OK copies it into the configuration.
		/// </summary>
		private byte[] templateFile;
		/// <summary>
		/// Full path of the file picked in this dialog; it stays null until SelectTemplateFile
		/// succeeds.
		/// </summary>
		private string selectedTemplateFileName;

		public string DataStartCell { get; set; }

		public ExportConfiguration ExportConfiguration {
			get { return export.ExportConfiguration; }
		}

		public string Name {
			get { return this.name; }
			set {
				if(name == value) {
					return;
				}
				name = value;
				OnPropertyChanged("Name");
				// OK's availability depends on Name being non-empty, so a change here must
				// re-query CanSave.
				okCommand.RaiseCanExecuteChanged();
			}
		}

		public DelegateCommand OKCommand {
			get { return okCommand; }
		}

		public int SelectedSheet { get; set; }

		public DelegateCommand SelectTemplateFileCommand {
			get { return selectTemplateFileCommand; }
		}

		public string[] SheetNames { get; private set; }

		public bool SkipWritingColumnHeaders { get; set; }

		public string TemplateFileName { get; set; }

		public bool UseTemplateFile { get; set; }

		private bool CanSave(object value) {
			return !string.IsNullOrEmpty(name);
		}

		private void OK(object value) {
			ExportConfiguration exportConfig = export.ExportConfiguration;
			exportConfig.Name = name;
			if(UseTemplateFile) {
				exportConfig.TemplateFile = templateFile;
				exportConfig.TemplateFileName = TemplateFileName;
				exportConfig.PathToSelectedTemplateFile = selectedTemplateFileName;
				exportConfig.SheetNumber = SelectedSheet;
				exportConfig.DataStartCell = DataStartCell;
				exportConfig.SkipWritingColumnHeaders = SkipWritingColumnHeaders;
			} else {
				exportConfig.TemplateFile = null;
				exportConfig.TemplateFileName = null;
				exportConfig.SheetNumber = -1;
				exportConfig.DataStartCell = null;
				exportConfig.SkipWritingColumnHeaders = false;
				exportConfig.PathToSavedTemplateFile = null;
				exportConfig.PathToSelectedTemplateFile = null;
			}
			export.Save();
			
			DialogResult = true;
			OnPropertyChanged("DialogResult");
			Close();
		}

		private void ReadSheetNames(string filePath, bool setSelectedSheetName) {
			
			// Runs a hidden Excel instance with no user control, opens the file, takes its sheet
			// names and quits. The using block disposes the wrapper even if one of these steps
			// throws.
			using(var wrapper = new ExcelWrapperBase()) {
				wrapper.AllowUserControl = false;
				wrapper.SetFilePathToOpen(filePath, true);
				wrapper.StartExcel();
				SheetNames = wrapper.SheetNames;
				wrapper.Quit();
			}
			OnPropertyChanged("SheetNames");
			// A newly chosen workbook resets the selection to its first sheet (index 0). If no
			// sheet names are read, the old selection is kept.
			if(setSelectedSheetName && SheetNames != null && SheetNames.Length > 0) {
				SelectedSheet = 0;
				OnPropertyChanged("SelectedSheet");
			}
		}

		private string SaveTemplateFileLocally(byte[] data) {
			// The temporary name keeps the template's extension, so "Prices.xlsx" gives a temp
			// file ending in ".xlsx".
			string filename = FileSystemHelper.GetTempFileName(Path.GetExtension(TemplateFileName));
			FileStream fs = new FileStream(filename, FileMode.OpenOrCreate);
			fs.Write(data, 0, data.Length);
			fs.Close();
			return filename;
		}

		private void SelectTemplateFile(object value) {
			var dialog = new OpenFileDialog();
			dialog.Filter = Language.GetLang("LANG_MS_EXCEL_FILE_OR_TEMPLATE") + "|*.xlt;*.xls;;*.xlsx;*.xltx|" + Language.GetLang("LANG_ALL_FILES") + "|*.*";
			bool? result = dialog.ShowDialog();
			if(result == true) {
				string filePath = dialog.FileName;
				try {
					using(FileStream fs = File.OpenRead(filePath)) {
						int size = (int)fs.Length;
						byte[] data = new byte[size];
						fs.Read(data, 0, size);
						this.templateFile = data;
					}
				} catch(IOException) {
					MessageBox.Show(string.Format(Language.GetLang("LANG_UNABLE_TO_OPEN_TEMPLATE_FILE"), filePath), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}
				this.selectedTemplateFileName = filePath;
				TemplateFileName = Path.GetFileName(this.selectedTemplateFileName);
				OnPropertyChanged("TemplateFileName");
				ReadSheetNames(this.selectedTemplateFileName, true);
			}
		}

	}
}
