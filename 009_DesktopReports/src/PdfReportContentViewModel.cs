/*
 * Drives the parameter page of a PDF report. When the Mediator's Report selection changes, it
 * builds a ReportSession and finds the report's flag in the report window cache. It then prepares
 * a field data manager and button values, and splits the saved static choices into fields with a
 * GUI, fields without one, and multi-value parts. Generating a report merges the values read from
 * the fields with the print options from PdfReportOptionViewModel and passes them to
 * IReportGenerator. Save and save-as turn the same merged options into the report's StaticChoices
 * string and store any xsl-template value separately through IReportService. The subscriptions
 * made in the constructor stay active until OnClose.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Desktop.Common.DynGui;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Reports;
using Desktop.Common.Toolbar.Controls;
using Desktop.Reports.Commands;
using Desktop.Reports.Dialogs.Edit;
using Desktop.Reports.Events;
using Desktop.Reports.Option;
using Desktop.Reports.Toolbar;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Domain.Services.Reports;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Desktop.Reports
{
    public class PdfReportContentViewModel : ReportDetailsViewModelBase
    {
        /// <summary>
        /// This option key is removed from the saved options and written as a separate template
        /// file instead of going into StaticChoices.
        /// </summary>
        private const string XslTemplate = "xsl-template";

        private readonly IMessenger messenger;
        private readonly IWindowCacheProvider cacheProvider;
        private readonly IFieldDataManagerFactory fieldDataManagerFactory;
        private readonly IReportCommandFactory commandFactory;
        private readonly IReportToolbarButtonsFactory toolbarButtonsFactory;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IReportGenerator reportGenerator;
        private readonly IReportService reportService;
        private readonly IDialogHelper dialogHelper;
        private readonly IUserIdentity userIdentity;
        private readonly ButtonValues.ButtonValueFactory buttonValueFactory;

        /// <summary>
        /// Null means no report is selected; CanGenerateReport, edit, save and save-as all check it
        /// before doing anything.
        /// </summary>
        private ReportSession session;
        private FlagCache reportFlag;
        /// <summary>
        /// These fields are set only after a report whose flag exists in the cache has been
        /// selected; SetExtraFieldValues and ExtractOptionsFromFlag read them without null checks.
        /// </summary>
        private IList<FieldCache> fieldsInReportFlag;
        private IReportFieldDataManager fieldDataManager;
        /// <summary>
        /// These three fields come from splitting the report's StaticChoices; generation and the
        /// options page read them back.
        /// </summary>
        private Dictionary<string, FieldValue> staticFieldsWithGui;
        private Dictionary<string, string> staticFieldsWithoutGui;
        private Dictionary<string, string> staticFieldsForMultiValue;
        private string pdfReportName;
        private string description;
        private string status;

        public PdfReportContentViewModel(
            Mediator scope,
            PdfReportOptionViewModel pdfReportOptionViewModel,
            IMessenger messenger,
            IWindowCacheProvider cacheProvider,
            IFieldDataManagerFactory fieldDataManagerFactory,
            IReportCommandFactory commandFactory,
            IReportToolbarButtonsFactory toolbarButtonsFactory,
            IDbItemPersisterFactory persisterFactory,
            IDbItemBuilderFactory builderFactory,
            IReportGenerator reportGenerator,
            IReportService reportService,
            IDialogHelper dialogHelper,
            IUserIdentity userIdentity) : base(scope)
        {
            PdfReportOptionViewModel = pdfReportOptionViewModel;
            this.messenger = messenger;
            this.cacheProvider = cacheProvider;
            this.fieldDataManagerFactory = fieldDataManagerFactory;
            this.commandFactory = commandFactory;
            this.toolbarButtonsFactory = toolbarButtonsFactory;
            this.persisterFactory = persisterFactory;
            this.builderFactory = builderFactory;
            this.reportGenerator = reportGenerator;
            this.reportService = reportService;
            this.dialogHelper = dialogHelper;
            this.userIdentity = userIdentity;
            buttonValueFactory = new ButtonValues.ButtonValueFactory();

            FieldDataManagers = new List<IFieldDataManager>();

            // Whether the command can run depends on session, so each selection change calls
            // RaiseCanExecuteChanged.
            GenerateReportCommand = new DelegateCommand(param => OnGenerateReport(param), param => CanGenerateReport(param));

            SubscribeToEvents();

            // Built for whatever report is selected at construction time, which may be none;
            // RefreshToolBarMenu replaces the contents later.
            ToolbarMenuItems = new ObservableCollection<IToolbarButtonViewModel>(this.toolbarButtonsFactory.GetToolbarButtons(SelectedPdfReport));
        }
        public PdfReportOptionViewModel PdfReportOptionViewModel { get; }
        /// <summary>
        /// Null while FieldDataManagers is empty, for example after the selection is cleared, or
        /// when its first entry is not an IReportFieldDataManager.
        /// </summary>
        public WindowCache WindowCache => (FieldDataManagers.FirstOrDefault() as IReportFieldDataManager)?.WindowCache;
        public override ObservableCollection<IToolbarButtonViewModel> ToolbarMenuItems { get; }

        public ReportMenuItemProviderBase MenuItemsProviderBase { get; set; }
        public FieldDataBinder FieldDataBinder { get; set; }
        public IList<IFieldDataManager> FieldDataManagers { get; private set; }
        /// <summary>
        /// Always null; it is still re-notified in Refresh.
        /// </summary>
        public IViewFilter ViewFilter => null;
        public IList<int> VOItems { get; private set; }
        public override DelegateCommand GenerateReportCommand { get; }

        public override string Name
        {
            get { return pdfReportName; }
            set
            {
                pdfReportName = value;
                Notify(nameof(Name));
            }
        }

        public override string Description
        {
            get { return description; }
            set
            {
                description = value;
                Notify(nameof(Description));
            }
        }

        public override string Status
        {
            get { return status; }
            set
            {
                status = value;
                Notify(nameof(Status));
            }
        }

        public override string Icon => "PdfIcon";

        /// <summary>
        /// The first report in the current selection, or null when nothing is selected.
        /// </summary>
        private Report SelectedPdfReport => Scope.For<Report>().Selection.Get().FirstOrDefault();

        /// <summary>
        /// Saves the bound field values into the field data before switching to the options page,
        /// so they are not lost; FieldDataBinder must already be assigned from outside.
        /// </summary>
        public override ViewModelBase GoNext()
        {
            FieldDataBinder.Save();
            return PdfReportOptionViewModel;
        }

        /// <summary>
        /// Returns this parameter page itself; the dialog uses it to come back from the options
        /// page.
        /// </summary>
        public override ViewModelBase GoBack()
        {
            return this;
        }

        public void OnClose()
        {
            UnsubscribeFromEvents();
        }

        /// <summary>
        /// Parses the string into a label-to-value map. For each button field whose Label is a key,
        /// it builds a button value from the field's GuiText and the matching value. For a
        /// multi-value button it also copies the entry under SecondKey, when present, before
        /// storing the value in the field data. Fields that are not buttons, or whose labels are
        /// absent, keep their current values.
        /// </summary>
        public void SetExtraFieldValues(string extraOptionsString)
        {
            var extraOptions = ReportUtils.ParseStaticChoices(extraOptionsString);
            foreach (var fieldCache in fieldsInReportFlag)
            {
                if (ReportUtils.IsButtonField(fieldCache) && extraOptions.ContainsKey(fieldCache.Label))
                {
                    var extraOptionValue = extraOptions[fieldCache.Label];
                    var fieldValue = buttonValueFactory.GetButtonValue(fieldCache.GuiText, extraOptionValue);
                    if (fieldValue is IButtonMultiValue multiValueFieldValue && extraOptions.ContainsKey(multiValueFieldValue.SecondKey))
                    {
                        multiValueFieldValue.SecondReportOptionValue = extraOptions[multiValueFieldValue.SecondKey];
                    }
                    ((ReportFieldData)fieldDataManager.GetOrCreateField(fieldCache)).ValueAsObject = fieldValue;
                }
            }
        }

        /// <summary>
        /// Empty when there is no session. Otherwise, for a shared, non-built-in report that has a
        /// creator, it returns the localized "created by" text, the creator, then the localized
        /// shared text in square brackets.
        /// </summary>
        public string GetUpdatedStatus()
        {
            var status = string.Empty;
            if (session == null)
            {
                return string.Empty;
            }

            if (session.Report.CreatedBy != null)
            {
                status += Languages.Language.GetLang("LANG_CREATED_BY") + " " + session.Report.CreatedBy + " ";
            }

            if (session.Shared && !session.Report.BuiltIn)
            {
                status += "  [ " + Languages.Language.GetLang("LANG_SHARED") + " ]";
            }

            return status;
        }

        /// <summary>
        /// For example, the entries a=1 and b=2 become "&amp;a=1&amp;b=2", in the dictionary's
        /// enumeration order. Because Aggregate has no seed, an empty dictionary throws
        /// InvalidOperationException.
        /// </summary>
        private static string GenerateOptionsString(Dictionary<string, string> options)
        {
            return options.Select(mapping => "&" + mapping.Key + "=" + mapping.Value).Aggregate((a, b) => a + b);
        }

        private void SubscribeToEvents()
        {
            // The Report selection drives all page state; deleting a favorite only rebuilds the
            // toolbar.
            Scope.For<Report>().Selection.Changed.After += OnReportSelectionChanged;
            Scope.For<ReportFavorite>().Delete.After += RefreshToolBarMenu;

            messenger.SubscribeTo<EditReportEvent>(e => OnEditReport());
            messenger.SubscribeTo<SaveReportEvent>(e => OnSaveReport());
            messenger.SubscribeTo<SaveReportAsEvent>(e => OnSaveReportAs());
        }

        private void UnsubscribeFromEvents()
        {
            Scope.For<Report>().Selection.Changed.After -= OnReportSelectionChanged;
            Scope.For<ReportFavorite>().Delete.After -= RefreshToolBarMenu;

            messenger.UnsubscribeFrom<EditReportEvent>(this);
            messenger.UnsubscribeFrom<SaveReportEvent>(this);
            messenger.UnsubscribeFrom<SaveReportAsEvent>(this);
        }

        /// <summary>
        /// An empty selection clears the session, texts, field managers and item ids, and then
        /// refreshes the page. A non-empty selection rebuilds everything from the first report.
        /// </summary>
        private void OnReportSelectionChanged(IList<Report> reports)
        {
            if (!reports.Any())
            {
                session = null;
                Name = string.Empty;
                Description = string.Empty;
                Status = GetUpdatedStatus();
                FieldDataManagers.Clear();
                // VOItems stays null until a report has been selected for the first time.
                VOItems?.Clear();
                GenerateReportCommand.RaiseCanExecuteChanged();

                Refresh();

                return;
            }

            var report = reports.First();
            session = new ReportSession(report);
            Name = session != null ? session.Name : string.Empty;
            Description = session != null ? session.Description : string.Empty;
            Status = GetUpdatedStatus();
            GenerateReportCommand.RaiseCanExecuteChanged();

            // A report whose flag number is not in the report window cache stops here, so the
            // field managers, option dictionaries and toolbar are not rebuilt for it.
            reportFlag = GetReportFlag(report.FlagNumber);
            if (reportFlag == null)
            {
                return;
            }
            ReportUtils.RemoveImageGroupElements(reportFlag);

            fieldsInReportFlag = ReportUtils.GetAllFieldsInFlag(reportFlag);

            var buttonFieldList = ReportUtils.GetButtonFields(fieldsInReportFlag);

            // Order matters: the commands are created first, then the manager receives the report
            // as its Item, and only then are the button values created through that manager.
            ReportUtils.CreateCommandsForButtonFields(buttonFieldList, commandFactory);

            fieldDataManager = ReportUtils.CreateFieldDataManager(reportFlag, fieldDataManagerFactory);
            FieldDataManagers = new List<IFieldDataManager> { fieldDataManager };
            VOItems = new List<int> { report.Id };
            fieldDataManager.Item = report;

            ReportUtils.CreateButtonValueForButtonFields(buttonFieldList, buttonValueFactory, fieldDataManager);

            // Divides the saved choices into values shown in fields, values without a GUI, which
            // go to the options page, and second values of multi-value buttons.
            var result = ReportUtils.SortStaticChoices(report.StaticChoices, fieldsInReportFlag);
            staticFieldsWithGui = result.StaticFieldsWithGui;
            staticFieldsWithoutGui = result.StaticFieldsWithoutGui;
            staticFieldsForMultiValue = result.StaticFieldsForMultiValue;

            // Built-in reports skip loading saved values, so their fields keep the values the
            // field data manager provides.
            if (!report.BuiltIn)
            {
                ReportUtils.LoadReportFieldValues(
                    staticFieldsWithGui,
                    staticFieldsForMultiValue,
                    buttonValueFactory,
                    fieldDataManager);
            }
            // The values without a GUI become the initial print options on the options page.
            PdfReportOptionViewModel.SetPdfPrintOptions(report, staticFieldsWithoutGui);
            Refresh();
        }

        private bool CanGenerateReport(object param)
        {
            return session != null;
        }

        private void OnEditReport()
        {
            if (session == null)
            {
                return;
            }
            var editReportView = new EditReportView();
            var vm = (EditReportViewModel)editReportView.DataContext;
            vm.Load(session, null);
            // After the modal edit dialog closes, every binding is re-read so that edited names or
            // descriptions appear.
            dialogHelper.ShowModal(editReportView, vm, Languages.Language.GetLang("LANG_EDIT_REPORT"), 750, 500);
            NotifyAll();
        }

        /// <summary>
        /// A bool parameter selects the latest flag, and the dialog passes true when Shift is held;
        /// any other parameter means false. This method relies on CanGenerateReport having ensured
        /// that session is set.
        /// </summary>
        private void OnGenerateReport(object param)
        {
            var latest = false;
            if (param is bool b)
            {
                latest = b;
            }

            // The field values come first, and the print options without a GUI are then added to
            // the same collection.
            var filterOptions = ReportUtils.DetermineFilterOptionsForReportGeneration(ExtractOptionsFromFlag(), staticFieldsWithGui, staticFieldsForMultiValue);
            PdfReportOptionViewModel.GetPdfPrintOptions(staticFieldsWithoutGui, false).ForEach(option => filterOptions.Add(option.Key, option.Value));

            reportGenerator.Generate(session.Report.Id, filterOptions, latest);
        }

        private void OnSaveReport()
        {
            if (session == null)
            {
                return;
            }
            SaveReport(session);
        }

        /// <summary>
        /// Copies the session, marks the current user as creator, gives the copy a generated name
        /// and the current options, and shows the edit dialog. If the dialog is cancelled, nothing
        /// else happens. Otherwise the template is stored for the copy, and selecting the copy
        /// rebuilds the page for it.
        /// </summary>
        private void OnSaveReportAs()
        {
            if (session == null)
            {
                return;
            }

            var newReportSession = ReportSessionHelper.CreateCopy(session);
            newReportSession.Report.CreatedBy = userIdentity.UserName;
            newReportSession.Report.Name = ReportUtils.GenerateReportName(session.Name);
            var aggregatedOptions = GenerateOptionsForSavingReport();
            newReportSession.Report.StaticChoices = aggregatedOptions.OptionString;
            var vm = new EditReportView();
            var editVm = (EditReportViewModel)vm.DataContext;
            editVm.Load(newReportSession, session);
            if (!dialogHelper.ShowModal(vm, editVm, Languages.Language.GetLang("LANG_SAVE_REPORT_AS"), 600, 350))
            {
                return;
            }

            if (!aggregatedOptions.XslTemplateString.IsNullOrEmpty())
            {
                var data = Encoding.UTF8.GetBytes(aggregatedOptions.XslTemplateString);
                reportService.UpdateXslTemplateFile(newReportSession.Report.Id, "Custom columns", data);
            }
            Scope.For<Report>().Selection.Set(newReportSession.Report);
        }

        /// <summary>
        /// Writes the current options into StaticChoices and persists the report. If saving fails,
        /// it stops before writing the template or reloading; otherwise it reloads the report and
        /// re-notifies its name and description.
        /// </summary>
        private void SaveReport(ReportSession reportSession)
        {
            var report = reportSession.Report;
            var aggregatedOptions = GenerateOptionsForSavingReport();
            report.StaticChoices = aggregatedOptions.OptionString;
            if (!persisterFactory.Get<Report>().Save(report))
            {
                return;
            }
            if (!aggregatedOptions.XslTemplateString.IsNullOrEmpty())
            {
                var data = Encoding.UTF8.GetBytes(aggregatedOptions.XslTemplateString);
                reportService.UpdateXslTemplateFile(report.Id, "Custom columns", data);
            }
            builderFactory.Get<Report>().Reload(report);
            Notify(nameof(Name));
            Notify(nameof(Description));
        }

        /// <summary>
        /// Matches on FlagNo; returns null when the cache has no such flag.
        /// </summary>
        private FlagCache GetReportFlag(string flagNumber)
        {
            return cacheProvider.ReportWindowCache.Flags.FirstOrDefault(flag => flag.FlagNo == flagNumber);
        }

        /// <summary>
        /// The field values are added into the print-option dictionary; a key present in both makes
        /// Add throw.
        /// </summary>
        private Dictionary<string, string> GetCurrentOptions(bool optionsToBeSaved)
        {
            var flagOptions = ExtractOptionsFromFlag();
            var printOptions = PdfReportOptionViewModel.GetPdfPrintOptions(staticFieldsWithoutGui, optionsToBeSaved);
            flagOptions.ForEach(option => printOptions.Add(option.Key, option.Value));
            return printOptions;
        }

        /// <summary>
        /// For example, current options holding xsl-template=X and a=1 give the option string
        /// "&amp;a=1" and the template string X; without that key the template string is null.
        /// </summary>
        private AggregatedOptionsResult GenerateOptionsForSavingReport()
        {
            var currentOptions = GetCurrentOptions(true);
            string xslTemplateString = null;
            if (currentOptions.ContainsKey(XslTemplate))
            {
                xslTemplateString = currentOptions[XslTemplate];
                currentOptions.Remove(XslTemplate);
            }
            return new AggregatedOptionsResult(GenerateOptionsString(currentOptions), xslTemplateString);
        }

        private Dictionary<string, string> ExtractOptionsFromFlag()
        {
            // Pushes the values shown on screen into the field data before they are read.
            FieldDataBinder.Save();
            return ReportUtils.ExtractValuesFromFieldData(fieldDataManager.GetAsArray(reportFlag.FlagNo));
        }

        private void Refresh()
        {
            Notify(nameof(Name));
            Notify(nameof(Description));
            Notify(nameof(WindowCache));
            Notify(nameof(FieldDataManagers));
            Notify(nameof(ViewFilter));
            Notify(nameof(VOItems));

            // The toolbar depends on the selected report, so it is rebuilt after each refresh.
            RefreshToolBarMenu();
        }

        private void RefreshToolBarMenu()
        {
            ToolbarMenuItems.Clear();
            ToolbarMenuItems.AddRange(toolbarButtonsFactory.GetToolbarButtons(SelectedPdfReport));
        }

        /// <summary>
        /// This overload matches the favorite delete event's signature and ignores the deleted
        /// favorites.
        /// </summary>
        private void RefreshToolBarMenu(IEnumerable<ReportFavorite> favorites)
        {
            RefreshToolBarMenu();
        }

        /// <summary>
        /// Holds the serialized option string and the separated xsl-template text, which may be
        /// null.
        /// </summary>
        private sealed class AggregatedOptionsResult
        {
            public AggregatedOptionsResult(string optionString, string xslTemplateString)
            {
                OptionString = optionString;
                XslTemplateString = xslTemplateString;
            }

            public string OptionString { get; }
            public string XslTemplateString { get; }
        }
    }
}
