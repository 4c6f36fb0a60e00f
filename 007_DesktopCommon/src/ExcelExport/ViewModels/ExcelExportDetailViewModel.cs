/*
 * Edits one Excel export's name, description, shared flag and template in a detail pane, keeping
 * edits in fields until Save copies them onto the export entity. The constructor wires the view's
 * change, clear and open template events to handlers here; change and clear replace the template
 * in memory and mark it as pending. Save persists the entity. If a template change is pending, it
 * then writes the template file and may build one page per worksheet, announcing them through
 * PagesCreated. Finally it raises Reload so the owner can refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.ExcelExport.Views;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.ViewModels
{
    public class ExcelExportDetailViewModel : ViewModelBase<ExcelExportDetailView>, IExcelDetail, ISaveable, IDisposable
    {
        /// <summary>
        /// The entity being edited. Only Save writes the buffered name, description and shared
        /// values back to it, while the template handlers write Template and TemplateLoaded
        /// directly.
        /// </summary>
        private readonly Domain.ExcelExport export;
        private readonly IExcelExportFileService excelFileService;
        private readonly IDbItemPersisterFactory persisterFactory;
        /// <summary>
        /// Set by the change and clear template handlers. It is reset only after Save has written
        /// the template file, so a template edit survives a Save whose first persist returns false.
        /// </summary>
        private bool templateChanged;

        /// <summary>
        /// Fired from Save with the pages built from the template's sheets, so the owner can add
        /// them to its tree without reloading.
        /// </summary>
        public WeakEvent<IEnumerable<Domain.ExcelExportPage>> PagesCreated { get; set; } = new WeakEvent<IEnumerable<Domain.ExcelExportPage>>();

        public ExcelExportDetailViewModel(ExcelExportDetailView view, Domain.ExcelExport export, IExcelExportFileService excelFileService, IDbItemPersisterFactory persisterFactory) :
            base(view)
        {
            this.export = export;
            this.persisterFactory = persisterFactory;
            this.excelFileService = excelFileService;
            name = export.Name;
            description = export.Description;
            shared = export.Shared;
            View.ChangeTemplate += OnChangeTemplate;
            View.ClearTemplate += OnClearTemplate;
            View.OpenTemplate += OnOpenTemplate;
            // The command can run only while IsDirty is true. The IsDirty setter raises
            // CanExecuteChanged, so the command's enabled state follows every change.
            SaveCommand = new DelegateCommand(o => Save(), p => IsDirty);
        }

        public event Action Reload;

        public ICommand SaveCommand { get; }
        public bool IsEditable => export.IsEditable;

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

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                // Name, Description and Shared only buffer the edit and mark the pane dirty. The
                // export itself stays unchanged until Save, and these setters raise no
                // notification for the value itself.
                IsDirty = true;
                name = value;
            }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                IsDirty = true;
                description = value;
            }
        }

        private bool shared;
        public bool Shared
        {
            get { return shared; }
            set
            {
                IsDirty = true;
                shared = value;
            }
        }

        public bool CanClear => IsEditable && HasTemplate;
        public bool HasTemplate
        {
            get
            {
                // Once a template has been replaced or cleared in memory, the actual bytes decide.
                // Otherwise the export's stored HasTemplate flag is used. For example, clearing a
                // template makes this false before anything is saved.
                if (export.TemplateLoaded)
                    return export.Template != null;
                return export.HasTemplate;
            }
        }
        public string TemplateState => HasTemplate ? Languages.Language.GetLang("LANG_SET") : Languages.Language.GetLang("LANG_NOT_SET");

        public void Dispose()
        {
            OnUnsubscribeFromEvents();
        }

        public void Save()
        {
            export.Name = name;
            export.Description = description;
            export.Shared = shared;

            // When the persister returns false the method stops here. IsDirty and templateChanged
            // stay set, so the command stays enabled for another attempt.
            if (!persisterFactory.Get<Domain.ExcelExport>().Save(export))
                return;

            IsDirty = false;

            if (templateChanged)
            {
                persisterFactory.Get<Domain.ExcelExport>().Save(export);
                excelFileService.SaveTemplateFile(export);
                templateChanged = false;

                // Only a non-null template offers page creation. After a clear, the template file
                // is still saved but the user is not asked.
                if (export.Template != null)
                {
                    if (AskFor(Languages.Language.GetLang("LANG_CREATE_EXCEL_PAGES_QUESTION")) == MessageBoxResult.Yes)
                    {
                        // The pages are already persisted one by one inside CreateTemplatePages
                        // before they are announced.
                        IEnumerable<Domain.ExcelExportPage> pages = CreateTemplatePages(export);
                        PagesCreated.Fire(pages);
                    }
                }
            }

            // Reload runs after every Save that got past the first persist, letting the owner
            // refresh the tree selection.
            Reload?.Invoke();
        }

        private void OnChangeTemplate(byte[] file)
        {
            export.Template = file;
            // Setting TemplateLoaded makes HasTemplate read Template instead of the stored flag.
            // The three notifications refresh the bindings that depend on it.
            export.TemplateLoaded = true;
            IsDirty = true;
            templateChanged = true;
            Notify(()=>HasTemplate);
            Notify(()=>TemplateState);
            Notify(()=>CanClear);
        }

        private void OnClearTemplate()
        {
            export.Template = null;
            export.TemplateLoaded = true;
            IsDirty = true;
            templateChanged = true;
            Notify(()=>HasTemplate);
            Notify(()=>TemplateState);
            Notify(()=>CanClear);
        }

        private void OnOpenTemplate()
        {
            try
            {
                // The path from the file service is opened with shell execute, so the program
                // associated with the file type starts. The Process object is disposed right after
                // the start call.
                using(System.Diagnostics.Process process = new System.Diagnostics.Process() { StartInfo = new System.Diagnostics.ProcessStartInfo(excelFileService.GetTemplateFile(export)) { UseShellExecute = true } })
                {
                    process.Start();
                }
            }
            catch (System.IO.FileNotFoundException e)
            {
                // A missing file or a failure to start the associated program becomes an error
                // message naming the file and the exception message, instead of propagating.
                ReportExcelStartError(e);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                ReportExcelStartError(e);
            }
        }

        private void ReportExcelStartError(Exception e)
        {
            var errorMessageBuilder = new System.Text.StringBuilder(Languages.Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
            errorMessageBuilder.AppendLine("File: " + excelFileService.GetTemplateFile(export));
            errorMessageBuilder.AppendLine("Error details: " + e.Message);
            Error(errorMessageBuilder.ToString());
        }

        private IEnumerable<Domain.ExcelExportPage> CreateTemplatePages(Domain.ExcelExport excelExport)
        {
            var pages = new System.Collections.Generic.List<Domain.ExcelExportPage>();
            string file = excelFileService.GetTemplateFile(excelExport);

            // A null or empty path yields an empty list, so no pages are created or saved.
            if (string.IsNullOrEmpty(file))
                return pages;

            string[] sheetNames;
            using (var excelWrapper = new Integration.Office.ExcelWrapperBase())
            {
                // Excel is started without user control only to read the sheet names. It is quit
                // before any page is built.
                excelWrapper.AllowUserControl = false;
                excelWrapper.SetFilePathToOpen(file, true);
                excelWrapper.StartExcel();
                sheetNames = excelWrapper.SheetNames;
                excelWrapper.Quit();
            }

            foreach (string sheetName in sheetNames)
            {
                // Each worksheet becomes a page anchored at row 1, column 1 and is saved at once.
                // For example, a workbook with sheets "Data" and "Summary" gives two saved pages
                // carrying this export's Id, returned in sheet order.
                var excelExportPage = new Domain.ExcelExportPage
                {
                    SheetName = sheetName,
                    ExcelExportId = excelExport.Id,
                    StartingColumn = 1,
                    StartingRow = 1
                };
                persisterFactory.Get<Domain.ExcelExportPage>().Save(excelExportPage);
                pages.Add(excelExportPage);
            }

            return pages;
        }
    }
}
