/*
 * Backs the editor for one Excel export. Name, description and the shared flag are held in fields
 * and copied to the export only on Save. The view's change, clear and open template events edit or
 * launch the template directly. Every edit sets IsDirty, which enables SaveCommand. Save persists
 * the export and, if the template changed since the last save, stores it, optionally creates one
 * page per worksheet and fires PagesCreated, then raises Reload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.ViewModels;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using SYVARO.ExcelExport.Domain.ExcelExport;
using SYVARO.ExcelExport.Views;

namespace SYVARO.ExcelExport.ViewModels {
	public class ExcelExportDetailViewModel : ViewModelBase<ExcelExportDetailView>, IExcelDetail, ISaveable, IDisposable {
	  private readonly SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport export;
    /// <summary>
    /// Fired after Save creates pages from a new template, carrying the pages just stored.
    /// </summary>
    public Infrastructure.Notification.WeakEvent<IEnumerable<global::Domain.ExcelExportPage>> PagesCreated =
      new Infrastructure.Notification.WeakEvent<IEnumerable<global::Domain.ExcelExportPage>>();

	  /// <summary>
	  /// Set by the template change and clear handlers and reset in Save; it gates the template
	  /// branch of Save.
	  /// </summary>
	  private bool templateChanged;
	  private string name;
    private string description;
	  private bool shared;

		public ExcelExportDetailViewModel(ExcelExportDetailView view, SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport export) : base(view) {
			this.export = export;
			name = export.Name;
      description = export.Description;
			shared = export.Shared;

		  View.ChangeTemplate += OnChangeTemplate;
		  View.ClearTemplate += OnClearTemplate;
		  View.OpenTemplate += OnOpenTemplate;

      SaveCommand=new DelegateCommand(o => Save(), p => IsDirty);
		}

    public event Action Reload;

    public ICommand SaveCommand { get; }
    public bool IsEditable { get { return export.IsEditable; } }

	  private bool isDirty;
	  public bool IsDirty {
	    get { return isDirty; }
	    // Raises CanExecuteChanged on every assignment, even of an unchanged value, so the save
	    // command follows the flag.
	    set {
	      isDirty = value;
	      Notify(() => IsDirty);
	      ((DelegateCommand) SaveCommand).RaiseCanExecuteChanged();
      }
	  }

	  public string Name {
	    get { return name; }
	    // Setters mark the editor dirty but leave export untouched until Save copies the buffered
	    // value.
	    set {
	      IsDirty = true;
	      name = value;
	    }
	  }

    public string Description {
      get { return description; }
      set {
        IsDirty = true;
        description = value;
      }
    }

	  public bool Shared {
	    get { return shared; }
	    set {
	      IsDirty = true;
	      shared = value;
	    }
	  }

	  public bool CanClear {
	    get { return IsEditable && HasTemplate; }
	  }
	  public bool HasTemplate {
	    // Once a template has been changed or cleared in memory, TemplateLoaded is true and the
	    // loaded bytes decide; otherwise the stored HasTemplate flag does. For example, after
	    // OnClearTemplate this returns false even if the stored flag is still true.
	    get { return export.TemplateLoaded ? export.Template != null : export.HasTemplate;}
	  }

    public string TemplateState {
      get {
        return HasTemplate
          ? Language.GetLang("LANG_SET")
          : Language.GetLang("LANG_NOT_SET");
      }
    }

    public void Dispose() {
      OnUnsubscribeFromEvents();
    }

		public void Save() {
	    export.Name = name;
      export.Description = description;
	    export.Shared = shared;

      // IsDirty is cleared, the template handled and Reload raised only when this first save
      // reports success.
      if (new DbItemPersister<SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport>().Save(export)) {
        IsDirty = false;
	      if (templateChanged) {
	        // Saves the export again through a persister whose SqlExecuter uses
	        // ErrorHandling.ThrowError, then stores the template bytes.
	        new DbItemPersister<SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport>(new SqlExecuter(ErrorHandling.ThrowError)).Save(export);
	        export.SaveTemplate();
          templateChanged = false;
	        // Pages are offered only for a template that was set, not one that was cleared, and
	        // only after the user confirms.
	        if (export.Template != null) {
	          if (
	            AskFor(Language.GetLang("LANG_CREATE_EXCEL_PAGES_QUESTION")) ==
	              MessageBoxResult.Yes) {
	            var pages = CreateTemplatePages(export);
	            PagesCreated.Fire(pages);
	          }
	        }
	      }
        if (Reload != null) {
          Reload();
        }
      }
    }

	  private void OnChangeTemplate(byte[] file) {
		  export.Template = file;
		  export.TemplateLoaded = true;
      IsDirty = true;
      templateChanged = true;

      Notify(() => HasTemplate);
      Notify(() => TemplateState);
      Notify(() => CanClear);
	  }

	  private void OnClearTemplate() {
		  export.Template = null;
		  export.TemplateLoaded = true;
      IsDirty = true;
      templateChanged = true;

      Notify(() => HasTemplate);
      Notify(() => TemplateState);
      Notify(() => CanClear);
	  }

	  private void OnOpenTemplate() {
	    try {
	      var process = new System.Diagnostics.Process {
          StartInfo = {
            FileName = export.GetTemplateFile(),
            UseShellExecute = true
          }
        };
	      process.Start();
	    }
	    catch (System.IO.FileNotFoundException e) {
	      ReportExcelStartError(e);
	    }
	    catch (System.ComponentModel.Win32Exception e) {
	      ReportExcelStartError(e);
	    }
    }

    private void ReportExcelStartError(Exception e) {
      var error = new StringBuilder(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
      error.AppendLine("File: " + export.GetTemplateFile());
      error.AppendLine("Error details: " + e.Message);
      Error(error.ToString());
    }

    private IEnumerable<global::Domain.ExcelExportPage> CreateTemplatePages(SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport excelExport) {
      var pages = new List<global::Domain.ExcelExportPage>();

      var file = excelExport.GetTemplateFile();
      // A null or empty template path yields an empty list without starting Excel.
      if (String.IsNullOrEmpty(file)) {
        return pages;
      }

      string[] sheetNames;
      using (var excel = new Integration.Excel.ExcelWrapperBase()) {
        excel.AllowUserControl = false;
        excel.SetFilePathToOpen(file, true);
        excel.StartExcel();

        sheetNames = excel.SheetNames;

        excel.Quit();
      }
      
	    foreach (var name in sheetNames) {
	      // Each sheet becomes a page starting at row 1, column 1, linked to the export by its Id
	      // and saved one by one.
	      var newpage = new global::Domain.ExcelExportPage {
          SheetName = name,
          ExcelExportId = excelExport.Id,
          StartingColumn = 1,
          StartingRow = 1
        };
	      new DbItemPersister<global::Domain.ExcelExportPage>().Save(newpage);

        pages.Add(newpage);
	    }

      return pages;
	  }
	}
}
