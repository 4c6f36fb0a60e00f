/*
 * Edits one Excel export page's sheet name and starting row and column. Edits are buffered in
 * fields that Save copies onto the page before persisting it through the given persister. Reload
 * is raised after every save attempt so the owner can refresh its tree selection.
 */
using System;
using System.Windows.Input;
using Desktop.Common.ExcelExport.Views;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.ViewModels
{
    public class ExcelExportPageDetailViewModel : ViewModelBase<ExcelExportPageDetailView>, IExcelDetail, ISaveable, IDisposable
    {
        private readonly Domain.ExcelExportPage page;
        private readonly IDbItemPersister<Domain.ExcelExportPage> persister;

        public ExcelExportPageDetailViewModel(ExcelExportPageDetailView view, Domain.ExcelExportPage page, IDbItemPersister<Domain.ExcelExportPage> persister)
            : base(view)
        {
            this.page = page;
            this.persister = persister;

            startingColumn = page.StartingColumn;
            startingRow = page.StartingRow;
            sheetName = page.SheetName;
            // The save command can run only while IsDirty is true. The IsDirty setter raises
            // CanExecuteChanged on each change.
            SaveCommand = new DelegateCommand(o => Save(), p => IsDirty);
        }

        public event Action Reload;

        public bool IsEditable => page.IsEditable;

        private bool isDirty;
        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                isDirty = value;
                Notify(() => IsDirty);
                ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
            }
        }

        public ICommand SaveCommand { get; private set; }

        private string sheetName;
        public string SheetName
        {
            get { return sheetName; }
            set 
            {
                // Each setter marks the pane dirty and raises no notification for its own value.
                // The page entity stays untouched until Save.
                IsDirty = true;
                sheetName = value;
            }
        }

        private int startingRow;
        public int StartingRow
        {
            get { return startingRow; }
            set
            {
                IsDirty = true;
                startingRow = value;
            }
        }

        private int startingColumn;
        public int StartingColumn
        {
            get { return startingColumn; }
            set 
            {
                IsDirty = true;
                startingColumn = value;
            }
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

            // IsDirty is cleared only when the persister returns true, so the save command stays
            // enabled after a false result. Reload still runs either way.
            if(persister.Save(page))
                IsDirty = false;

            Reload?.Invoke();
        }
    }
}
