/*
 * A WPF view model for editing one Excel export definition, taken as the first item of the
 * mediator scope's current selection. Property setters write straight into the domain export or
 * its first page and mark the view dirty, which enables the save command. Template commands load a
 * workbook file into the export's bytes, clear them, or open the service's template file through
 * the shell. Loading or clearing a template also rebuilds the list of allowed output formats. Save
 * copies the first-page settings and the chosen report level into the export, then persists
 * everything inside the scope's edit operation before raising Reload.
 */
using Desktop.Common.ViewModels;
using Desktop.Reports.ReportViewModels;
using Desktop.Reports.Services;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
using Integration.Office;
using Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Forms = System.Windows.Forms;
using ISaveable = Desktop.Common.ViewModels.ISaveable;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    /// <summary>
    /// The constructor throws when the scope has no selected export, so right after construction
    /// ExcelExport is set and the export-reading members can use it.
    /// </summary>
    public class ExcelExportDetailViewModel : ViewModelBase, IExcelDetail, ISaveable, IDisposable
    {
        private readonly Mediator scope;

        private readonly IExcelExportFileService excelFileService;

        private readonly IDbItemPersisterFactory persisterFactory;

        /// <summary>
        /// Set by the change and clear template commands; Save reads it to decide whether to write
        /// the template file and offer page creation, then resets it.
        /// </summary>
        private bool templateChanged;

        /// <summary>
        /// LevelId and the first-page setters write this field directly, while the IsDirty setter
        /// also refreshes SaveCommand.
        /// </summary>
        private bool isDirty;

        /// <summary>
        /// Raised at the end of every Save call that finds an export, after the scope's edit
        /// operation has run.
        /// </summary>
        public event Action Reload;

        public bool CanOK => true;

        #region ExcelExport Properties

        private Domain.ExcelExport export;

        /// <summary>
        /// HasTemplate, IsBasicExportWithTemplate and CanClear all read the export, so replacing it
        /// must notify each of them too.
        /// </summary>
        public Domain.ExcelExport ExcelExport
        {
            get { return export; }
            set
            {
                export = value;
                Notify(nameof(ExcelExport));
                Notify(() => HasTemplate);
                Notify(() => IsBasicExportWithTemplate);
                Notify(() => CanClear);
            }
        }

        public ObservableCollection<ReportTreeItemViewModel> ProjectReportsTree { get; }

        private ReportTreeItemViewModel selectedReportLevel;

        /// <summary>
        /// A new selection is compared with originalReportLevel, so choosing the loaded level again
        /// sets IsDirty to false and any other level sets it to true.
        /// </summary>
        public ReportTreeItemViewModel SelectedReportLevel
        {
            get { return selectedReportLevel; }
            set
            {
                selectedReportLevel = value;

                Notify(nameof(SelectedReportLevel));

                IsDirty = !value.Equals(this.originalReportLevel);
            }
        }

        public ICommand SaveCommand { get; }

        public ICommand ChangeTemplateCommand { get; }

        public ICommand ClearTemplateCommand { get; }

        public ICommand OpenTemplateCommand { get; }

        /// <summary>
        /// The level as loaded, or as of the last successful save; it is the baseline for the dirty
        /// check in SelectedReportLevel.
        /// </summary>
        private ReportTreeItemViewModel originalReportLevel;

        public bool IsEditable => export.IsEditable;

        /// <summary>
        /// The setter raises CanExecuteChanged so the save command re-evaluates its `p =&gt;
        /// IsDirty` predicate.
        /// </summary>
        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                isDirty = value;
                Notify(nameof(IsDirty));
                ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// This setter and the ones below write only when the value differs, so a binding that
        /// pushes back the same value does not mark the view dirty.
        /// </summary>
        public string Name
        {
            get { return ExcelExport.Name; }
            set
            {
                if (ExcelExport.Name != value)
                {
                    ExcelExport.Name = value;
                    IsDirty = true;
                    Notify(() => ExcelExport);
                    Notify(nameof(Name));
                }
            }
        }

        public int LevelId
        {
            get { return ExcelExport.ExcelExportLevelId; }
            set
            {
                if (ExcelExport.ExcelExportLevelId != value)
                {
                    isDirty = true;
                    ExcelExport.ExcelExportLevelId = value;
                    Notify(() => ExcelExport);
                    Notify(nameof(LevelId));
                }
            }
        }

        public string Description
        {
            get { return ExcelExport.Description; }
            set
            {
                if (ExcelExport.Description != value)
                {
                    IsDirty = true;
                    ExcelExport.Description = value;
                    Notify(() => ExcelExport);
                    Notify(nameof(Description));
                }
            }
        }

        public bool Shared
        {
            get { return ExcelExport.Shared; }
            set
            {
                if (ExcelExport.Shared != value)
                {
                    IsDirty = true;
                    ExcelExport.Shared = value;
                    Notify(() => ExcelExport);
                    Notify(nameof(Shared));
                }
            }
        }

        /// <summary>
        /// Filled only by ReloadExcelFormats: XLSX and COM when a template exists, XLSX and CSV
        /// otherwise.
        /// </summary>
        public ObservableCollection<string> ExcelFormats { get; }

        public string SelectedExcelFormat
        {
            get { return ExcelExport.Format; }
            set
            {
                if (ExcelExport.Format != value)
                {
                    IsDirty = true;
                    ExcelExport.Format = value;
                    Notify(() => ExcelExport);
                    Notify(nameof(SelectedExcelFormat));
                }
            }
        }

        public bool CanClear => IsEditable && HasTemplate;

        /// <summary>
        /// Once a template has been loaded or cleared in this view, the in-memory bytes decide;
        /// until then the export's own HasTemplate flag is used.
        /// </summary>
        public bool HasTemplate => export.TemplateLoaded ? export.Template != null : export.HasTemplate;

        /// <summary>
        /// Only the first page is read or written; with no pages the getter returns the localized
        /// default sheet name and the setter does nothing.
        /// </summary>
        public string SheetName
        {
            get { return ExcelExport.Pages?.FirstOrDefault()?.SheetName ?? Language.GetLang("LANG_SHEET"); }
            set
            {
                var firstPage = ExcelExport.Pages?.FirstOrDefault();
                if (firstPage is not null && firstPage.SheetName != value)
                {
                    this.isDirty = true;
                    firstPage.SheetName = value;
                    Notify(() => ExcelExport.Pages);
                    Notify(nameof(SheetName));
                }
            }
        }

        /// <summary>
        /// Defaults to 1 when the export has no page, as does StartingRow below.
        /// </summary>
        public int StartingColumn
        {
            get { return ExcelExport.Pages?.FirstOrDefault()?.StartingColumn ?? 1; }
            set
            {
                var firstPage = ExcelExport.Pages?.FirstOrDefault();
                if (firstPage is not null && firstPage.StartingColumn != value)
                {
                    this.isDirty = true;
                    firstPage.StartingColumn = value;
                    Notify(() => ExcelExport.Pages);
                    Notify(nameof(StartingColumn));
                }
            }
        }

        public int StartingRow
        {
            get { return ExcelExport.Pages?.FirstOrDefault()?.StartingRow ?? 1; }
            set
            {
                var firstPage = ExcelExport.Pages?.FirstOrDefault();
                if (firstPage is not null && firstPage.StartingRow != value)
                {
                    this.isDirty = true;
                    firstPage.StartingRow = value;
                    Notify(() => ExcelExport.Pages);
                    Notify(nameof(StartingRow));
                }
            }
        }

        public bool ShowAllProperties { get; set; }

        /// <summary>
        /// True only when ShowAllProperties is on, the export has exactly one page and one data
        /// source across all pages, and a template exists. For example, two pages with one source
        /// each give two data sources, so this returns false.
        /// </summary>
        public bool IsBasicExportWithTemplate
        {
            get
            {
                List<ExcelExportDataSource> dataSources = ExcelExport?.Pages
                                                                      ?.SelectMany(p => p.DataSources)
                                                                      .AsListOrEmpty();
                List<ExcelExportPage> pageProperties = ExcelExport?.Pages.AsListOrEmpty();
                bool isBasic = dataSources?.Count == 1 && pageProperties?.Count == 1;
                bool showProperties = ShowAllProperties && isBasic && HasTemplate;
                return showProperties;
            }
        }
        #endregion

        public ExcelExportDetailViewModel(
            Mediator scope,
            IExcelReportTreeItemService excelReportTreeItemService,
            IExcelExportFileService excelFileService,
            IDbItemPersisterFactory persisterFactory)
        {
            // The commands must exist before SetCurrentReportLevel runs, because it goes through
            // the IsDirty setter, which casts and uses SaveCommand.
            ChangeTemplateCommand = new DelegateCommand( OnChangeTemplate);
            ClearTemplateCommand = new DelegateCommand( OnClearTemplate);
            OpenTemplateCommand = new DelegateCommand( OnOpenTemplate);
            SaveCommand = new DelegateCommand(
                o => Save(),
                p => IsDirty);
            this.scope = scope;
            
            // Only the first selected export is edited; an empty selection throws
            // InvalidOperationException.
            ExcelExport = scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault()
                ?? throw new InvalidOperationException($"No selection found for {typeof(Domain.ExcelExport)}");
            
            this.persisterFactory = persisterFactory;
            this.excelFileService = excelFileService;

            ProjectReportsTree = new ObservableCollection<ReportTreeItemViewModel>(excelReportTreeItemService.GetProjectReportLevels());

            // Sets SelectedReportLevel and originalReportLevel to the same item, so IsDirty ends
            // up false after loading.
            this.SetCurrentReportLevel();

            this.ExcelFormats = new ObservableCollection<string>();
            // May reassign SelectedExcelFormat; for example, a stored format of CSV on an export
            // with a template becomes XLSX and marks the view dirty right after opening.
            this.ReloadExcelFormats();
        }

        public void Dispose() => this.OnUnsubscribeFromEvents();

        /// <summary>
        /// Returns false only when there is no export. The level id is written into the export
        /// before the edit operation so the persister saves it with the rest.
        /// </summary>
        public bool Save()
        {
            if (export == null)
            {
                return false;
            }

            var firstPage = export.Pages?.FirstOrDefault();
            if (firstPage is not null)
            {
                firstPage.SheetName = this.SheetName;
                firstPage.StartingColumn = this.StartingColumn;
                firstPage.StartingRow = this.StartingRow;
            }

            // A ReportLevelViewModel maps to its level's Id and the custom root maps to 0, which
            // is how SetCurrentReportLevel reads an id of 0; any other tree item leaves the id
            // unchanged.
            if (this.SelectedReportLevel is ReportLevelViewModel levelItemViewModel)
            {
                export.ExcelExportLevelId = levelItemViewModel.ReportLevel.Id;
            }
            else if (this.SelectedReportLevel is ExcelExportRootCustomLevelViewModel)
            {
                export.ExcelExportLevelId = 0;
            }

            // A false return from the callback stops it before the dirty flag is cleared, the
            // template is written or the level baseline is updated.
            scope.For<Domain.ExcelExport>().Edit.Execute(export, excelExport =>
            {
                if (!persisterFactory.Get<Domain.ExcelExport>().Save(export))
                {
                    return false;
                }

                if (firstPage is not null && !persisterFactory.Get<ExcelExportPage>().Save(firstPage))
                {
                    return false;
                }

                this.IsDirty = false;

                if (this.templateChanged)
                {
                    // Written after the export row is saved and before CreateTemplatePages, which
                    // reads the template back through GetTemplateFile.
                    excelFileService.SaveTemplateFile(export);
                    templateChanged = false;

                    // Pages are offered only when the template was replaced rather than cleared,
                    // and only if the user answers Yes.
                    if (export.Template != null
                        && AskFor(Language.GetLang("LANG_CREATE_EXCEL_PAGES_QUESTION")) == MessageBoxResult.Yes)
                    {
                        var pages = CreateTemplatePages(export).ToList();
                        // These pages were already saved one by one in CreateTemplatePages; this
                        // only announces them to the scope's add subscribers.
                        scope.For<ExcelExportPage>().Add.FireAfter(pages);
                    }
                }

                this.originalReportLevel = this.selectedReportLevel;
                return true;
            });

            Reload?.Invoke();

            return true;
        }

        /// <summary>
        /// Saves pending edits whenever the selection is about to change, then sets info.Cancel on
        /// the selection operation.
        /// </summary>
        protected void BeforeSelectionChanged(IList<Domain.ExcelExport> newSelection, OperationInfo info)
        {
            Save();
            info.Cancel = true;
        }

        #region Private Methods

        /// <summary>
        /// An export level id of 0 selects the first custom root item; any other id selects the
        /// ReportLevelViewModel with that Id. When no item matches, the selection stays unset.
        /// </summary>
        private void SetCurrentReportLevel()
        {
            if (this.ExcelExport == null)
            {
                return;
            }

            // The Map predicate accepts every item and the selector yields each item's Children;
            // the match is searched in the resulting list.
            List<ReportTreeItemViewModel> allReportTreeItemViewModels = this.ProjectReportsTree
                .Map(level => true, level => level.Children.Cast<ReportTreeItemViewModel>())
                .ToList();

            ReportTreeItemViewModel selectedLevelViewModel = this.LevelId == 0
                ? allReportTreeItemViewModels.OfType<ExcelExportRootCustomLevelViewModel>().FirstOrDefault()
                : allReportTreeItemViewModels.OfType<ReportLevelViewModel>()
                    .FirstOrDefault(level => level.ReportLevel.Id == this.LevelId);

            if (selectedLevelViewModel != null)
            {
                this.SelectedReportLevel = this.originalReportLevel = selectedLevelViewModel;

                // Expands every ancestor so the selected node is visible in the tree.
                var current = SelectedReportLevel.Parent;
                while (current != null)
                {
                    current.IsExpanded = true;
                    current = current.Parent;
                }

                SelectedReportLevel.IsSelected = true;
                SelectedReportLevel.IsExpanded = true;
            }
        }

        /// <summary>
        /// Reads the whole chosen workbook into the export's Template bytes; the file on disk is
        /// written only when Save calls SaveTemplateFile. Any exception is shown in an error
        /// message box.
        /// </summary>
        private void OnChangeTemplate()
        {
            try
            {
                using var openFileDialog = new Forms.OpenFileDialog
                {
                    Filter = "Excel files|*.xlsx;*.xlsm;*.xlsb",
                    Multiselect = false
                };

                // Cancelling the dialog leaves the export and the flags unchanged.
                if (openFileDialog.ShowDialog() != Forms.DialogResult.OK)
                {
                    return;
                }

                // FileShare.ReadWrite allows reading a file that another program still has open
                // for writing.
                using var fs = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using var ms = new MemoryStream();
                fs.CopyTo(ms);
                export.Template = ms.ToArray();
                export.TemplateLoaded = true;
                IsDirty = true;
                templateChanged = true;
                Notify(() => HasTemplate);
                Notify(() => IsBasicExportWithTemplate);
                Notify(() => CanClear);

                // The allowed formats depend on HasTemplate, so they are rebuilt after the
                // template changes.
                ReloadExcelFormats();
                Notify(() => ExcelFormats);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Setting TemplateLoaded with a null Template makes HasTemplate false without consulting
        /// the export's stored flag; Save then passes the export without a template to
        /// SaveTemplateFile.
        /// </summary>
        private void OnClearTemplate()
        {
            export.Template = null;
            export.TemplateLoaded = true;
            IsDirty = true;
            templateChanged = true;
            Notify(() => HasTemplate);
            Notify(() => IsBasicExportWithTemplate);
            Notify(() => CanClear);

            ReloadExcelFormats();
            Notify(() => ExcelFormats);
        }

        /// <summary>
        /// Opens the service's template file with UseShellExecute, so the program associated with
        /// its extension starts. Only FileNotFoundException and Win32Exception are caught and
        /// reported; other exceptions propagate.
        /// </summary>
        private void OnOpenTemplate()
        {
            try
            {
                var filename = excelFileService.GetTemplateFile(export);

                using var process = new Process();
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = filename,
                    UseShellExecute = true
                };
                process.Start();
            }
            catch (FileNotFoundException e)
            {
                ReportExcelStartError(e);
            }
            catch (Win32Exception e)
            {
                ReportExcelStartError(e);
            }
        }

        /// <summary>
        /// The message is the localized heading followed by the template file path, fetched again
        /// from the service, and the exception text.
        /// </summary>
        private void ReportExcelStartError(Exception e)
        {
            var builder = new StringBuilder(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
            builder.AppendLine("File: " + excelFileService.GetTemplateFile(export));
            builder.AppendLine("Error details: " + e.Message);
            Error(builder.ToString());
        }

        /// <summary>
        /// Returns an empty list when the service gives no file path. Otherwise it starts Excel
        /// through the wrapper with user control off, reads the sheet names and quits, then creates
        /// one page per sheet starting at column 1, row 1, saving each page as it is created.
        /// </summary>
        private IEnumerable<ExcelExportPage> CreateTemplatePages(Domain.ExcelExport excelExport)
        {
            var pages = new List<ExcelExportPage>();
            var file = excelFileService.GetTemplateFile(excelExport);
            if (string.IsNullOrEmpty(file))
            {
                return pages;
            }

            string[] sheets;
            using (var excelWrapper = new ExcelWrapperBase
            {
                AllowUserControl = false
            })
            {
                excelWrapper.SetFilePathToOpen(file, true);
                excelWrapper.StartExcel();
                sheets = excelWrapper.SheetNames;
                excelWrapper.Quit();
            }

            foreach (var sheet in sheets)
            {
                var excelExportPage = new ExcelExportPage
                {
                    SheetName = sheet,
                    ExcelExportId = excelExport.Id,
                    StartingColumn = 1,
                    StartingRow = 1
                };
                persisterFactory.Get<ExcelExportPage>().Save(excelExportPage);
                pages.Add(excelExportPage);
            }

            return pages;
        }

        /// <summary>
        /// For example, an export with a template gets XLSX and COM. An export without one gets
        /// XLSX and CSV.
        /// </summary>
        private void ReloadExcelFormats()
        {
            ExcelFormats.Clear();
            if (export != null && HasTemplate)
            {
                ExcelFormats.Add("XLSX");
                ExcelFormats.Add("COM");
            }
            else
            {
                ExcelFormats.Add("XLSX");
                ExcelFormats.Add("CSV");
            }

            // When the current format is not offered, the first entry, XLSX, is chosen through the
            // property setter, which marks the view dirty.
            if (!ExcelFormats.Contains(SelectedExcelFormat))
            {
                SelectedExcelFormat = ExcelFormats.First();
            }
        }
        #endregion
    }
}
