/*
 * Edits one Excel export page: sheet name, starting row and starting column are held in fields,
 * every setter marks the editor dirty, and Save copies them to the page and persists it.
 * SaveCommand is enabled only while IsDirty is true.
 */
using System;
using Desktop.Common.ViewModels;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using SYVARO.ExcelExport.Views;
using System.Windows.Input;

namespace SYVARO.ExcelExport.ViewModels {
	public class ExcelExportPageDetailViewModel : ViewModelBase<ExcelExportPageDetailView>, IExcelDetail, ISaveable, IDisposable {
		private readonly global::Domain.ExcelExportPage page;
		private string sheetName;
		private int startingRow;
		private int startingColumn;

    public event Action Reload;
    public bool IsEditable { get { return page.IsEditable; } }

    private bool isDirty;
    public bool IsDirty {
      get { return isDirty; }
      // Each assignment refreshes SaveCommand's can-execute state, so clearing the flag disables
      // saving.
      set {
        isDirty = value;
        Notify(() => IsDirty);
        ((DelegateCommand) SaveCommand).RaiseCanExecuteChanged();
      }
    }

    public ICommand SaveCommand { get; private set; }
		
    public ExcelExportPageDetailViewModel(ExcelExportPageDetailView view, global::Domain.ExcelExportPage page) : base(view) {
			this.page = page;

      // Values are copied once here; the properties read these fields, not the page.
      startingColumn = page.StartingColumn;
      startingRow = page.StartingRow;
      sheetName = page.SheetName;

      SaveCommand = new DelegateCommand(o => Save(), p => IsDirty);
		}

    public string SheetName {
	    get { return sheetName; }
	    set {
        IsDirty = true;
        sheetName = value;
	    }
	  }
	  public int StartingRow {
	    get { return startingRow; }
	    set {
        IsDirty = true;
	      startingRow = value;
	    }
	  }
	  public int StartingColumn {
      get { return startingColumn; }
      set {
        IsDirty = true;
        startingColumn = value;
      }
    }

    public void Dispose() {
      OnUnsubscribeFromEvents();
    }
	  
    private void Save() {
			page.SheetName = sheetName;
			page.StartingColumn = startingColumn;
			page.StartingRow = startingRow;

      // Only a successful save clears IsDirty; on failure the edits stay pending.
      if (new DbItemPersister<global::Domain.ExcelExportPage>().Save(page)) {
        IsDirty = false;
      }

      // Reload is raised whether or not the save succeeded.
      if (Reload != null) {
        Reload();
      }
		}
	}
}
