/*
 * Backs the dialog that creates or edits a report. Load copies the name, description, sharing and
 * template mode from a ReportSession, can mark another report's custom template files for copying,
 * and selects the report's folder in the project report tree. Choosing a design or XSL file
 * switches to custom mode and stores the file in newDesignFile or newXslFile, which hold pending
 * changes until OK. Ok runs the mediator's Add or Edit command with SaveReport as callback.
 * SaveReport writes the fields and folder, persists the report, then removes, uploads or copies
 * template files and reloads the report.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Desktop.Common.Dialogs;
using Desktop.Reports.ReportViewModels;
using Desktop.Reports.Services;
using Domain;
using Domain.Services.Reports;
using Frontend.Controls.WPF.BasicTreeView;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Microsoft.Win32;


namespace Desktop.Reports.Dialogs.Edit
{
    public class EditReportViewModel : ViewModelBase
    {
        /// <summary>
        /// Used by Ok to run the Add or Edit command for Report.
        /// </summary>
        private readonly Mediator scope;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IReportService reportService;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly ISaveFileDialogService saveFileDialogService;
        /// <summary>
        /// Null until Load runs; the computed file name properties return an empty string while it
        /// is null.
        /// </summary>
        private ReportSession session;
        private string name;
        private string description;
        private bool shared;
        private bool builtInTemplate;
        private bool customTemplate;
        /// <summary>
        /// A pending XSL template. SaveReport acts on ReportFileWithData (uploaded with its bytes)
        /// and ReportFileToCopy (copied from another report); null leaves the stored file
        /// untouched.
        /// </summary>
        private IReportFile newXslFile;
        private IReportFile newDesignFile;
        private ReportTreeItemViewModel selectedFolder;

        public EditReportViewModel(Mediator scope, IDbItemPersisterFactory persisterFactory, IReportService reportService, IDbItemBuilderFactory builderFactory, ISaveFileDialogService saveFileDialogService, IPdfReportTreeItemService pdfReportTreeItemService)
        {
            this.scope = scope;
            this.persisterFactory = persisterFactory;
            this.reportService = reportService;
            this.builderFactory = builderFactory;
            this.saveFileDialogService = saveFileDialogService;
            OkCommand = new DelegateCommand(Ok, CanOk);
            SelectDesignFileCommand = new DelegateCommand(SelectDesignFile);
            SelectXslFileCommand = new DelegateCommand(SelectXslFile);
            DownloadXslFileCommand = new DelegateCommand(DownloadXslFile);
            DownloadDesignFileCommand = new DelegateCommand(DownloadDesignFile);
            // The folder tree is built once here; SetCurrentSelectedFolder searches it when Load
            // runs.
            ProjectReportsTree = new ObservableCollection<ReportTreeItemViewModel>(pdfReportTreeItemService.GetProjectReportLevels());
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Every editable setter re-raises CanExecuteChanged so the OK button follows CanOk
                // as the user types.
                Notify(nameof(Name));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                Notify(nameof(Description));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool Shared
        {
            get { return shared; }
            set
            {
                shared = value;
                Notify(nameof(Shared));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True for a new report or a stored one without an XSL template file; false before Load
        /// because session is null.
        /// </summary>
        public bool CanChooseBuiltIn => session != null && (session.Report.IsNew || session.Report.XslTemplateFileName == null);

        public bool BuiltInTemplate
        {
            get { return builtInTemplate; }
            set
            {
                builtInTemplate = value;
                Notify(nameof(BuiltInTemplate));
                Notify(nameof(CanChooseBuiltIn));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool CustomTemplate
        {
            get { return customTemplate; }
            set
            {
                customTemplate = value;
                Notify(nameof(CustomTemplate));
                Notify(nameof(CanChooseBuiltIn));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A pending file's name wins over the stored one, so a newly chosen file shows at once
        /// even though the report still holds the old name.
        /// </summary>
        public string DesignTemplateFileName => session == null ? string.Empty : newDesignFile == null ? session.Report.DesignTemplateFileName : newDesignFile.FileName;
        public string XslTemplateFileName => session == null ? string.Empty : newXslFile == null ? session.Report.XslTemplateFileName : newXslFile.FileName;
        public ObservableCollection<ReportTreeItemViewModel> ProjectReportsTree { get; }

        public ReportTreeItemViewModel SelectedFolder
        {
            get {
                return selectedFolder;
            }
            set
            {
                selectedFolder = value;
                Notify(nameof(SelectedFolder));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Reads the pending-or-stored name, so this turns true right after an XSL file is chosen,
        /// before anything is saved.
        /// </summary>
        public bool XslFilePresent => !string.IsNullOrEmpty(XslTemplateFileName);

        public bool DesignFilePresent => !string.IsNullOrEmpty(DesignTemplateFileName);
        public DelegateCommand OkCommand { get; }
        public DelegateCommand SelectXslFileCommand { get; }
        public DelegateCommand SelectDesignFileCommand { get; }
        public DelegateCommand DownloadDesignFileCommand { get; }
        public DelegateCommand DownloadXslFileCommand { get; }

        /// <summary>
        /// newSession must not be null. Fields are assigned through their properties so that each
        /// one raises its change notification and re-evaluates OkCommand.
        /// </summary>
        public void Load(ReportSession newSession, ReportSession sessionToCopyFrom = null)
        {
            session = newSession;
            Name = session.Name;
            Description = session.Description;
            Shared = session.Shared;
            BuiltInTemplate = session.BuiltInTemplate;
            // The two template flags are separate fields, so Load starts them as complements and
            // every later change sets both.
            CustomTemplate = !BuiltInTemplate;

            // keep temp copy of template if user selects to copy a custom template report
            if (sessionToCopyFrom != null && !sessionToCopyFrom.BuiltInTemplate)
            {
                // Only the source report's file name and id are kept here; SaveReport copies the
                // bytes server-side, and the download commands read from the source id.
                if (sessionToCopyFrom.Report.DesignTemplateFileName != null)
                {
                    IReportFile reportFileToCopy = new ReportFileToCopy(sessionToCopyFrom.Report.DesignTemplateFileName, sessionToCopyFrom.Report.Id);
                    newDesignFile = reportFileToCopy;
                }

                if (sessionToCopyFrom.Report.XslTemplateFileName != null)
                {
                    IReportFile reportFileToCopy = new ReportFileToCopy(sessionToCopyFrom.Report.XslTemplateFileName, sessionToCopyFrom.Report.Id);
                    newXslFile = reportFileToCopy;
                }

                session.Report.XslPath = "<copy>";
                BuiltInTemplate = false;
                CustomTemplate = true;
            }
            // A ParentId of 0 selects the root custom report folder; any other value is matched
            // against the report level ids.
            SetCurrentSelectedFolder(session.Report.ParentId);

            // The file name properties are computed and have no setters, so their bindings are
            // refreshed explicitly once the session and pending files are set.
            Notify(nameof(SelectedFolder));
            Notify(nameof(DesignTemplateFileName));
            Notify(nameof(XslTemplateFileName));
            Notify(nameof(XslFilePresent));
            Notify(nameof(DesignFilePresent));
        }


        /// <summary>
        /// Map, given an always-true predicate and Children as the child selector, gathers the
        /// tree's nodes into one list, so both searches below look at every nesting depth.
        /// </summary>
        private void SetCurrentSelectedFolder(int reportParentId)
        {
            var reportLevels = ProjectReportsTree.Map(level => true, level => level.Children.Cast<ReportTreeItemViewModel>()).ToList();
            ReportTreeItemViewModel folder;
            if (reportParentId == 0)
            {
                var pdfKukaratierterBaumViewModel = reportLevels.OfType<PdfRootCustomReportLevelViewModel>().FirstOrDefault();
                folder = pdfKukaratierterBaumViewModel;
            }
            else
            {
                var reportKukaratierterBaumViewModel = reportLevels.OfType<ReportLevelViewModel>().FirstOrDefault(level => level.ReportLevel.Id == reportParentId);
                folder = reportKukaratierterBaumViewModel;
            }
            // If no node matches, for example because the parent id is not in the tree, the
            // current selection stays as it was.
            if (folder != null)
            {
                SelectedFolder = folder;
                TreeItemViewModel parent = SelectedFolder.Parent;
                // Each ancestor is expanded up to the root so that the selected node is visible in
                // the tree.
                while (parent != null)
                {
                    parent.IsExpanded = true;
                    parent = parent.Parent;
                }

                SelectedFolder.IsSelected = true;
                SelectedFolder.IsExpanded = true;
            }

        }

        /// <summary>
        /// The dialog has no file filter, so any file type is accepted; cancelling changes nothing.
        /// </summary>
        private void SelectDesignFile(object value)
        {
            var openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                newDesignFile = ReportUtils.LoadReportFile(openFileDialog.FileName);
                BuiltInTemplate = false;
                CustomTemplate = true;
                Notify(nameof(DesignTemplateFileName));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private void SelectXslFile(object value)
        {
            // Only .xsl files are offered; a chosen file replaces any pending XSL file, including
            // a copy reference from Load.
            var openFileDialog = new OpenFileDialog { DefaultExt = ".xsl", Filter = "Stylesheets (.xsl)|*.xsl" };
            if (openFileDialog.ShowDialog() == true)
            {
                newXslFile = ReportUtils.LoadReportFile(openFileDialog.FileName);
                BuiltInTemplate = false;
                CustomTemplate = true;
                Notify(nameof(XslTemplateFileName));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The bytes come from the report service, not from the pending file: the id is the session
        /// report's, or the source report's when newDesignFile is a ReportFileToCopy.
        /// </summary>
        private void DownloadDesignFile()
        {
            var saveFileDialogResult = saveFileDialogService.ShowSaveFileDialog(new SaveFileDialogArgs
            {
                FileName = DesignTemplateFileName,
                OverwritePrompt = true
            });
            // Result is a nullable bool; the file is written only when it is true, not when it is
            // false or null.
            if (saveFileDialogResult.Result != null && saveFileDialogResult.Result.Value)
            {
                var reportId = session.Report.Id;
                if (newDesignFile is ReportFileToCopy fileToCopy)
                {
                    reportId = fileToCopy.ReportTopCopyFromId;
                }
                var rtfFile = reportService.GetDesignTemplateFile(reportId);
                System.IO.File.WriteAllBytes(saveFileDialogResult.FileName, rtfFile);
            }
        }

        /// <summary>
        /// Mirrors DownloadDesignFile for the XSL template, with the same choice of report id.
        /// </summary>
        private void DownloadXslFile()
        {
            var args = new SaveFileDialogArgs
            {
                Filter = "Stylesheets (.xsl)|*.xsl",
                DefaultExt = ".xsl",
                FileName = XslTemplateFileName,
                OverwritePrompt = true,
            };
            var result = saveFileDialogService.ShowSaveFileDialog(args);
            if (result.Result != null && result.Result.Value)
            {
                var reportId = session.Report.Id;
                if (newXslFile is ReportFileToCopy fileToCopy)
                {
                    reportId = fileToCopy.ReportTopCopyFromId;
                }
                var xslFile = reportService.GetXslTemplateFile(reportId);
                System.IO.File.WriteAllBytes(result.FileName, xslFile);
            }
        }

        private void Ok(object value)
        {
            // A new report goes through the Add command and an existing one through Edit; both
            // hand the report to SaveReport.
            if (session.Report.IsNew)
            {
                scope.For<Report>().Add.Execute(session.Report, report => SaveReport(report));
            }
            else
            {
                scope.For<Report>().Edit.Execute(session.Report, report => SaveReport(report));
            }

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Example: with name "Q1" and custom mode but no XSL file, this returns false; once an XSL
        /// file is chosen it returns true. A design file alone never enables OK.
        /// </summary>
        private bool CanOk(object value)
        {
            // This reads the name field directly; a null or empty name blocks OK in both template
            // modes.
            if (name.IsNullOrEmpty()) return false;

            if (BuiltInTemplate) return true;

            if (CustomTemplate && !string.IsNullOrEmpty(XslTemplateFileName)) return true;

            return false;
        }


        private bool SaveReport(Report report)
        {
            report.Name = Name;
            report.Description = Description;
            report.Shared = Shared;

            // If SelectedFolder is null or another tree item type, ParentId keeps its previous
            // value.
            if (SelectedFolder is ReportLevelViewModel)
            {
                report.ParentId = ((ReportLevelViewModel)SelectedFolder).ReportLevel.Id;
            }
            else if (SelectedFolder is PdfRootCustomReportLevelViewModel)
            {
                report.ParentId = 0;
            }

            // The report is saved before any template work, so the report.Id passed to the service
            // below belongs to a stored report; a failed save returns false and skips the file
            // changes.
            if (!persisterFactory.Get<Report>().Save(report))
            {
                return false;
            }

            if (BuiltInTemplate)
            {
                // In built-in mode, stored template files are removed, but only when the report
                // still names at least one.
                if (report.DesignTemplateFileName != null || report.XslTemplateFileName != null)
                {
                    reportService.RemoveTemplateFiles(report.Id);
                }
            }
            else
            {
                if (newDesignFile != null)
                {
                    // A file chosen from disk is uploaded with its name and bytes; a copy
                    // reference is duplicated from the source report's id.
                    if (newDesignFile is ReportFileWithData)
                    {
                        var file = (ReportFileWithData)newDesignFile;
                        reportService.UpdateDesignTemplateFile(report.Id, file.FileName, file.FileData);
                    }
                    else if (newDesignFile is ReportFileToCopy)
                    {
                        var file = (ReportFileToCopy)newDesignFile;
                        reportService.CopyDesignTemplateFile(file.ReportTopCopyFromId, report.Id);
                    }
                }

                if (newXslFile != null)
                {
                    if (newXslFile is ReportFileWithData)
                    {
                        var file = (ReportFileWithData)newXslFile;
                        reportService.UpdateXslTemplateFileSetXslPathToNull(report.Id, file.FileName, file.FileData);
                    }
                    else if (newXslFile is ReportFileToCopy)
                    {
                        var file = (ReportFileToCopy)newXslFile;
                        reportService.CopyXslTemplateFile(file.ReportTopCopyFromId, report.Id);
                    }
                }
            }

            // this is needed because the copy process may have changed the xls file name
            builderFactory.Get<Report>().Reload(report);
            // Returns true even when no template files changed, as long as the report itself was
            // saved.
            return true;
        }
    }
}
