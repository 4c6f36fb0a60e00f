/*
 * Edits one export page's sheet name, starting row and starting column as local copies, and writes
 * them to the page only when Save runs. Any setter marks the editor dirty, which enables
 * SaveCommand. Save copies the values onto the page and persists it. It clears the dirty flag only
 * when the persister reports success, and raises Reload either way.
 */
using System;
using System.Windows.Input;
using Desktop.Common.ViewModels;
using Desktop.Reports.Services;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Persistence;

namespace Desktop.Reports.ExcelExport.ViewModels
{
  public class ExcelExportPageDetailViewModel : ViewModelBase, IExcelDetail
  {
    private readonly ExcelExportPage page;
    private readonly IDbItemPersister<ExcelExportPage> persister;
    private string sheetName;
    private int startingRow;
    private int startingColumn;
    private bool isDirty;

    public event Action Reload;
    public bool IsEditable => page.IsEditable;

    public bool IsDirty
    {
      get => isDirty;
      // Raising CanExecuteChanged makes bound save buttons re-check whether saving is allowed,
      // since SaveCommand can run only while dirty.
      set
      {
        isDirty = value;
        Notify(() => IsDirty);
        ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
      }
    }
    public ICommand SaveCommand { get; }

    public string SheetName
    {
      get => sheetName;
      set
      {
        // Any assignment marks the editor dirty, even one that writes back the same value.
        IsDirty = true;
        sheetName = value;
      }
    }

    public int StartingRow
    {
      get => startingRow;
      set
      {
        IsDirty = true;
        startingRow = value;
      }
    }

    public int StartingColumn
    {
      get => startingColumn;
      set
      {
        IsDirty = true;
        startingColumn = value;
      }
    }

    public ExcelExportPageDetailViewModel(ExcelExportPage page, IDbItemPersister<ExcelExportPage> persister)
    {
      this.page = page;
      this.persister = persister;
      // Copying the values in means edits leave the page untouched until Save.
      startingColumn = page.StartingColumn;
      startingRow = page.StartingRow;
      sheetName = page.SheetName;
      SaveCommand = new DelegateCommand(o => Save(),p => IsDirty);
    }

    public void Dispose()
    {
      OnUnsubscribeFromEvents();
    }

    private void Save()
    {
      page.SheetName = sheetName;
      page.StartingColumn = startingColumn;
      page.StartingRow = startingRow;
      // If the save fails, the editor stays dirty so the user can retry, but Reload still fires.
      if (persister.Save(page))
      {
        IsDirty = false;
      }
      Reload?.Invoke();
    }
  }
}
