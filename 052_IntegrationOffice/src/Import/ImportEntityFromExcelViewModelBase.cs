/*
 * Drives a WPF dialog that imports new entities of one type from an Excel sheet, updates existing
 * ones, or does both, chosen per row. Choosing a file starts Excel and lists its sheets. Choosing
 * a sheet finds the header row, sets the first data row and, if the user confirms, matches header
 * cells to attribute rows. The import command reads the ticked columns, checks settings, and runs
 * every non-empty row inside a progress dialog and one SQL transaction, gathering all messages in
 * one buffer. Any message rolls back the whole batch and keeps the dialog open; otherwise it
 * commits, hands the entities to the mediator scope and closes. Initialize must run before the
 * view binds, because the attribute rows and the import session are created there.
 */
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.Validators;
using Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Domain;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.Data;
using IImportError = Integration.Concepts.Import.IImportError;
using IImportErrorWithContext = Integration.Concepts.Import.IImportErrorWithContext;

namespace Integration.Office.Import
{
    /// <summary>
    /// Generic over an entity type that must have a parameterless constructor. The instance passes
    /// itself as the IImportContext to every attribute row and group view model it creates, so
    /// those view models can read the selected mode and raise ImportAttributesRowChanged.
    /// </summary>
    public abstract class ImportEntityFromExcelViewModelBase<TEntity> : ViewModelBase, INotifyWhenDialogNeedsResizing, IImportContext
        where TEntity : DbParametricItem, new()
    {
        #region Private fields

        private readonly IOpenFileDialogService openFileDialogService;
        private readonly IProgressDialogService progressDialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IShowTextFileService showTextFileService;
        private readonly IConfigurationBuilder configurationBuilder;
        /// <summary>
        /// Created once in the constructor and owns the running Excel instance for the dialog's
        /// lifetime; QuitExcel is called on cancel, after every import attempt and when ImportSheet
        /// throws.
        /// </summary>
        private readonly ExcelImporter<TEntity> excelImporter;
        private readonly IExcelAttributeProvider attributeProvider;
        /// <summary>
        /// Used only after a successful commit, to push the edited and added entities and to move
        /// focus to the pane for TEntity.
        /// </summary>
        private readonly Mediator scope;
        private bool isValidFileSelected;
        /// <summary>
        /// Set to true only by UpdateStartRowForImporting once a header row yields a start row
        /// above zero; this class never sets it back to false. CanImportFile checks it first.
        /// </summary>
        private bool importFileEnabled;
        private ObservableCollection<string> sheetNames;
        private string selectedSheetName;
        private ObservableCollection<string> importOptions;
        private string selectedImportOption;
        private string selectedFilePath;
        /// <summary>
        /// Holds the row where reading starts, taken as one past the header row FindHeaderRow
        /// returns, unless the user edits it.
        /// </summary>
        private int startRowForImporting;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Only stores the services and builds the Excel importer and the attribute descriptor
        /// builder for TEntity; import options, attribute rows and the import session stay unset
        /// until Initialize runs.
        /// </summary>
        protected ImportEntityFromExcelViewModelBase(IItemPropertyMapperFactory itemPropertyMapperFactory, IOpenFileDialogService openFileDialogService, IProgressDialogService progressDialogService, IMessageBoxService messageBoxService, IShowTextFileService showTextFileService, IImporterService<TEntity> importerService, IConfigurationBuilder configurationBuilder, IExcelAttributeProvider attributeProvider, Mediator scope, ICreateNewItemFactory createNewItemFactory, ISqlExecuter sqlExecuter, IWrapperForExcel wrapperForExcel)
        {
            this.openFileDialogService = openFileDialogService;
            this.progressDialogService = progressDialogService;
            this.messageBoxService = messageBoxService;
            this.showTextFileService = showTextFileService;
            this.configurationBuilder = configurationBuilder;
            this.attributeProvider = attributeProvider;
            this.scope = scope;
            SqlExecuter = sqlExecuter;
            excelImporter = new ExcelImporter<TEntity>(importerService, createNewItemFactory, wrapperForExcel);

            AttributeDescriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create<TEntity>(itemPropertyMapperFactory.Get<TEntity>());
            // Null unless a subclass assigns a validator; whatever value it has is passed
            // unchanged to DoImportRow and DoUpdateRow for each row.
            ItemToSaveValidator = null;


            // The resize request is raised after SelectFile returns, even when the user cancelled
            // the file dialog and nothing changed.
            SelectFileCommand = new DelegateCommand(() =>
                                                          {
                                                              SelectFile();
                                                              if (RequestResizeDialog != null)
                                                                  RequestResizeDialog(this, EventArgs.Empty);
                                                          });
            // Whether the button is enabled comes from CanImportFile, which is re-read only when
            // RaiseCanExecuteChanged is called: on a mode change, on a successful start-row lookup
            // and when the key row's Excel column changes.
            ImportFileCommand = new DelegateCommand(() =>
                                                          {
                                                              // Exceptions thrown from ImportSheet are shown to
                                                              // the user and Excel is shut down. The dialog
                                                              // stays open.
                                                              try
                                                              {
                                                                  ImportSheet();
                                                              }
                                                              catch (Exception ex)
                                                              {
                                                                  excelImporter.QuitExcel();
                                                                  messageBoxService.Warn("Exception: " + ex.Message, Language.GetLang("LANG_WARNING"));
                                                              }
                                                          }, () => CanImportFile);

            CancelCommand = new DelegateCommand(() => Cancel());
        }

        #endregion Constructor

        #region Public events

        /// <summary>
        /// Raised only by SelectFileCommand, so the view can fit the dialog to what the file
        /// selection changed.
        /// </summary>
        public event EventHandler RequestResizeDialog;

        #endregion Public events

        #region Public properties

        public string SelectedFilePath
        {
            get { return selectedFilePath; }
            set
            {
                selectedFilePath = value;
                Notify("SelectedFilePath");
            }
        }

        /// <summary>
        /// Also notifies ShowDynamicDataPanel so bindings re-read that value after a file is
        /// chosen, even though its value comes from the attribute provider.
        /// </summary>
        public bool IsValidFileSelected
        {
            get { return isValidFileSelected; }
            set
            {
                isValidFileSelected = value;
                Notify("IsValidFileSelected");
                Notify("ShowDynamicDataPanel");
            }
        }

        /// <summary>
        /// The setter selects the first name before notifying, which runs the SelectedSheetName
        /// setter with its Excel and header side effects. The value must not be null, since
        /// FirstOrDefault would throw. An empty list gives a null selection; because SelectFile
        /// clears the field first, nothing then changes.
        /// </summary>
        public ObservableCollection<string> SheetNames
        {
            get
            {
                return sheetNames;
            }
            set
            {
                sheetNames = value;
                SelectedSheetName = sheetNames.FirstOrDefault();
                Notify("SheetNames");
            }
        }

        /// <summary>
        /// Acts only when the name differs. The sheet is activated in Excel first because both the
        /// start-row lookup and the header matching read the active sheet. The user is asked before
        /// header matching, since matching overwrites the columns already chosen for every
        /// attribute row.
        /// </summary>
        public string SelectedSheetName
        {
            get { return selectedSheetName; }
            set
            {
                if (selectedSheetName != value)
                {
                    selectedSheetName = value;
                    Notify("SelectedSheetName");
                    excelImporter.SetActiveSheet(selectedSheetName);
                    UpdateStartRowForImporting();
                    if (ConfirmUpdateMatchingHeaders())
                    {
                        UpdateMatchingHeaders();
                    }
                }
            }
        }

        /// <summary>
        /// Assigning the list selects its first entry, which by default is the import-new option,
        /// so each new option list resets the mode.
        /// </summary>
        public ObservableCollection<string> ImportOptions
        {
            get
            {
                return importOptions;
            }
            set
            {
                importOptions = value;
                SelectedImportOption = importOptions.FirstOrDefault();
                Notify("ImportOptions");
            }
        }

        /// <summary>
        /// No equality check, so every assignment re-raises all notifications, the event and the
        /// subclass hook. The import command is re-evaluated because CanImportFile has extra
        /// conditions in the two update modes.
        /// </summary>
        public string SelectedImportOption
        {
            get { return selectedImportOption; }
            set
            {
                selectedImportOption = value;
                Notify("SelectedImportOption");
                Notify("IsUpdating");
                ImportFileCommand.RaiseCanExecuteChanged();
                if (ImportOptionSelectionChanged != null)
                    ImportOptionSelectionChanged.Fire();
                OnSelectedImportOptionChanged();
            }
        }

        /// <summary>
        /// The attribute row naming the Excel column that identifies existing entities for updates;
        /// null until Initialize creates it.
        /// </summary>
        public ImportAttributesRowViewModel ImportAttributesToUseAsKeyForUpdateVm { get; private set; }

        public ObservableCollection<ImportAttributesGroupViewModel> DynamicDataAttributesGroupVms { get; private set; }

        public ObservableCollection<ImportAttributesGroupViewModel> RegularAttributesGroupVms { get; private set; }

        /// <summary>
        /// Text that does not parse as an int is ignored: "abc" leaves the start row unchanged,
        /// while "7" sets it to 7. No range check is made, so 0 or a negative number is accepted.
        /// </summary>
        public string StartRowForImportingAsString
        {
            get { return StartRowForImporting.ToString(); }
            set
            {
                int newValue;
                if (int.TryParse(value, out newValue))
                {
                    StartRowForImporting = newValue;
                    Notify("StartRowForImportingAsString");
                }
            }
        }

        public int StartRowForImporting
        {
            get { return startRowForImporting; }
            set
            {
                startRowForImporting = value;
                Notify("StartRowForImporting");
                Notify(() => StartRowForImportingAsString);
            }
        }

        /// <summary>
        /// False until a header row has been found for a sheet. In the two update modes the key row
        /// must also be ticked for import and free of errors: with the update-existing mode and the
        /// key row unticked, the result is false; with import-new, the key row is not consulted.
        /// </summary>
        public bool CanImportFile
        {
            get
            {
                if (importFileEnabled == false)
                    return false;

                if (IsImportAndUpdate || IsUpdateOnly)
                {
                    if (ImportAttributesToUseAsKeyForUpdateVm.IsToImport == false ||
                        ImportAttributesToUseAsKeyForUpdateVm.HasError)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public bool ShowDynamicDataPanel
        {
            get { return attributeProvider.ContainsDynamicData; }
        }

        public virtual bool IsShowClassificationGui
        {
            get { return false; }
        }

        public virtual bool CreateArticlesIfNotExisting { get; set; }

        public virtual bool IsShowDefaultGui
        {
            get { return !IsShowClassificationGui; }
        }

        public bool IsUpdating
        {
            get { return IsUpdateOnly || IsImportAndUpdate; }
        }

        public string ClassificationSystem { get; set; }

        public DelegateCommand SelectFileCommand { get; set; }

        public DelegateCommand ImportFileCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public IImportSession<TEntity> ImportSession { get; private set; }

        /// <summary>
        /// The three mode flags compare the selected option text with localized strings, so they
        /// rely on GetImportOptions returning those exact texts. If an override returns other
        /// texts, all three are false and BuildConfigurations builds neither configuration.
        /// </summary>
        public bool IsImportOnly
        {
            get { return selectedImportOption == Language.GetLang("LANG_IMPORT_NEW"); }
        }

        public bool IsUpdateOnly
        {
            get { return selectedImportOption == Language.GetLang("LANG_UPDATE_EXISTING"); }
        }

        public bool IsImportAndUpdate
        {
            get { return selectedImportOption == Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING"); }
        }

        /// <summary>
        /// Created in Initialize; its single subscriber there re-notifies CanImportFile whenever an
        /// attribute row reports a change.
        /// </summary>
        public WeakEvent ImportAttributesRowChanged { get; private set; }

        /// <summary>
        /// Publicly settable, so a caller can replace the instance Initialize creates; the
        /// SelectedImportOption setter fires whichever instance is current and skips it while it is
        /// null.
        /// </summary>
        public WeakEvent ImportOptionSelectionChanged { get; set; }

        public abstract string IdentificationOptionForEntityLabel { get; }

        protected ISqlExecuter SqlExecuter { get; }

        protected ItemPropertyMapperAttributeDescriptorBuilder AttributeDescriptorBuilder { get; }

        /// <summary>
        /// Optional per-row check of the entity about to be saved; this class only forwards it to
        /// the excel importer.
        /// </summary>
        protected IItemToSaveValidator<TEntity> ItemToSaveValidator { get; set; }

        /// <summary>
        /// When true, the key row is read from the sheet even in import-new mode, and in
        /// import-and-update mode a row whose update fails is retried as an import.
        /// </summary>
        protected bool UseUpdateKeyAlsoForImport { get; set; }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Order matters. Options are set first, which selects the first option and calls
        /// OnSelectedImportOptionChanged while ImportOptionSelectionChanged is still null and the
        /// attribute rows do not yet exist, so the event is not raised for the initial option and
        /// overrides of the hook must tolerate null rows. The key row exists before the group view
        /// models are built.
        /// </summary>
        public virtual void Initialize()
        {
            ImportOptions = GetImportOptions();
            ImportAttributesRowChanged = new WeakEvent();
            ImportAttributesRowChanged += () => Notify("CanImportFile");
            ImportOptionSelectionChanged = new WeakEvent();

            // The provider receives the attributes from GetAttributesToLoadEntitiesWith, which is
            // empty unless a subclass overrides it.
            var attributesToUseAsKeyForUpdate = attributeProvider.GetAttributesToUseAsKeyForUpdate(GetAttributesToLoadEntitiesWith());
            ImportAttributesToUseAsKeyForUpdateVm = CreateImportAttributesToUseAsKeyForUpdateVm(attributesToUseAsKeyForUpdate);
            // Changing the key row's column can turn its error state on or off, which
            // CanImportFile reads, so the command is re-evaluated.
            ImportAttributesToUseAsKeyForUpdateVm.ExcelColumnHasChanged += () => ImportFileCommand.RaiseCanExecuteChanged();

            DynamicDataAttributesGroupVms = GetDynamicDataAttributesGroupVms();
            RegularAttributesGroupVms = GetRegularAttributesGroupVms();
            // Created last; by default an empty session. ImportRow and ImportSheet call its
            // lifecycle and item callbacks for every batch.
            ImportSession = CreateImportSession();
        }

        /// <summary>
        /// The key row is marked mandatory on update only when the provider supplied at least one
        /// key attribute; an empty list leaves it optional.
        /// </summary>
        protected virtual ImportAttributesRowViewModel CreateImportAttributesToUseAsKeyForUpdateVm(IEnumerable<IImportAttribute> attributesToUseAsKeyForUpdate)
        {
            var importAttributesRow = new ImportAttributesRow(attributesToUseAsKeyForUpdate);

            return new ImportAttributesRowViewModel(this, importAttributesRow)
                       {
                           IsMandatoryOnUpdate = importAttributesRow.Attributes.Any()
                       };
        }

        protected virtual IImportSession<TEntity> CreateImportSession()
        {
            return new EmptyImportSession<TEntity>();
        }

        protected virtual IEnumerable<AttributeDefinition> GetAttributesToLoadEntitiesWith()
        {
            return Enumerable.Empty<AttributeDefinition>();
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Decides for each row whether to import or update. Import-new imports and update-existing
        /// updates. In import-and-update, an empty key cell imports, while a key such as "A-12"
        /// updates; if that update fails and UseUpdateKeyAlsoForImport is true, the update result
        /// is discarded and the row is imported instead. Errors from a failed result are returned,
        /// and successful entities are added without duplicates and reported to the session. It
        /// returns true on every path; failures come back only through errors.
        /// </summary>
        protected bool ImportRow(DataRow dataRow, ImportConfiguration importConfiguration, UpdateConfiguration updateConfiguration, ICollection<TEntity> entitiesImported,
            ICollection<TEntity> entitiesUpdated, out IEnumerable<IImportErrorWithContext> errors)
        {
            ImportResult<TEntity> resultImport = null;
            ImportResult<TEntity> resultUpdate = null;
            var isImportTransaction = IsImportOnly;

            // GetValueFromRow trims the cell, so a key cell holding only spaces also counts as
            // empty and the row is imported.
            if (IsImportAndUpdate && string.IsNullOrEmpty(GetValueFromRow(dataRow, ImportAttributesToUseAsKeyForUpdateVm)))
            {
                //In import-and-update mode, if update key is empty for the row, then do a straight import for that row
                isImportTransaction = true;
            }

            if (isImportTransaction)
            {
                resultImport = DoImportRow(importConfiguration, dataRow, ImportSession, ItemToSaveValidator);
            }
            else
            {
                resultUpdate = DoUpdateRow(updateConfiguration, dataRow, ImportSession, ItemToSaveValidator);
                if (IsImportAndUpdate && resultUpdate.HasErrors && UseUpdateKeyAlsoForImport)
                {
                    // If Update option contains other data then the Update key field, try to Import the row.
                    // This can cause new row to be imported for a missing key value or a duplicate import for
                    // array-classification based items.
                    resultUpdate = null;
                    resultImport = DoImportRow(importConfiguration, dataRow,
                        ImportSession, ItemToSaveValidator);
                }
            }

            // At most one of the two results is set at this point, because the fallback clears
            // resultUpdate before importing.
            var allErrors = new List<IImportErrorWithContext>();

            if (resultUpdate != null)
            {
                if (resultUpdate.HasErrors)
                {
                    allErrors.AddRange(resultUpdate.Errors);
                }
                else
                {
                    entitiesUpdated.AddRangeUnique(resultUpdate.AffectedItems);
                    ImportSession.OnItemsUpdated(resultUpdate.AffectedItems);
                }
            }

            if (resultImport != null)
            {
                if (resultImport.HasErrors)
                {
                    allErrors.AddRange(resultImport.Errors);
                }
                else
                {
                    entitiesImported.AddRangeUnique(resultImport.AffectedItems);
                    ImportSession.OnItemsImported(resultImport.AffectedItems);
                }
            }

            errors = allErrors;
            return true;
        }

        /// <summary>
        /// Wraps the single row in a new table so the sheet-level importer processes exactly that
        /// row. Subclasses may override it to change how one row is imported.
        /// </summary>
        protected virtual ImportResult<TEntity> DoImportRow(ImportConfiguration importConfiguration, DataRow dataRow
            , IImportSession<TEntity> importSession, IItemToSaveValidator<TEntity> itemToSaveValidator)
        {
            var dataTable = new DataTable();
            dataTable.AddRow(dataRow);
            return excelImporter.ImportSheet(dataTable, importConfiguration, importSession, itemToSaveValidator);
        }

        /// <summary>
        /// Same single-row wrapping as DoImportRow, but through the importer's update path and the
        /// update configuration.
        /// </summary>
        protected virtual ImportResult<TEntity> DoUpdateRow(UpdateConfiguration updateConfiguration, DataRow dataRow, IImportSession<TEntity> importSession,
            IItemToSaveValidator<TEntity> itemToSaveValidator)
        {
            var dataTable = new DataTable();
            dataTable.AddRow(dataRow);
            return excelImporter.UpdateSheet(dataTable, updateConfiguration, importSession, itemToSaveValidator);
        }

        /// <summary>
        /// Finds the first cell whose column name equals the row view model's Excel column after
        /// both are upper-cased with the invariant culture, then returns its value trimmed. Column
        /// "b" matches cell column "B", and a value of "  42 " gives "42". A null view model, no
        /// matching cell or a null value all give an empty string.
        /// </summary>
        protected string GetValueFromRow(DataRow dataRow, ImportAttributesRowViewModel importAttribute)
        {
            if (importAttribute == null)
            {
                return string.Empty;
            }

            var cellData = dataRow.Data.FirstOrDefault(r =>
                                                       string.Equals(r.Column.Column.ToUpperInvariant(),
                                                           importAttribute.ExcelColumn.ToUpperInvariant(), StringComparison.Ordinal));
            var value = cellData?.Value?.ToString().Trim() ?? string.Empty;

            return value;
        }

        /// <summary>
        /// Hook run before any database work. By default it returns the rows unchanged and no
        /// errors; returning any error makes ImportSheet show the messages and stop without
        /// starting a transaction.
        /// </summary>
        protected virtual IEnumerable<ImportAttributesRowViewModel> BeforeImportValidateSettingsForConfiguration(
            IEnumerable<ImportAttributesRowViewModel> rowVmsToImport, out IEnumerable<IImportError> errors)
        {
            errors = new IImportError[0];
            return rowVmsToImport;
        }

        /// <summary>
        /// Lets a subclass filter or replace the regular attribute groups before their view models
        /// are created; by default it returns the list as given.
        /// </summary>
        protected virtual IList<ImportAttributesGroup> OnCheckRegularAttributeGroups(IList<ImportAttributesGroup> regularAttributesGroups)
        {
            return regularAttributesGroups;
        }

        protected virtual void OnSelectedImportOptionChanged()
        {
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Maps each row's selected attribute to its Excel column. ToDictionary throws when two
        /// rows pick the same attribute, which includes a regular row using the key row's attribute
        /// in the update modes; ImportSheet catches that and reports a failed configuration. The
        /// import configuration is built only in the two import modes, and the update
        /// configuration, which also takes the key attribute and column, only in the two update
        /// modes, so one of them stays null in a single mode.
        /// </summary>
        private void BuildConfigurations(IEnumerable<ImportAttributesRowViewModel> rowVmsToImport, out ImportConfiguration importConfiguration, out UpdateConfiguration updateConfiguration)
        {
            var attributeToColumnMap =
                rowVmsToImport.ToList().Select(row => new {SelectedAttribute = row.SelectedAttribute, row.ExcelColumn}).ToDictionary(row => row.SelectedAttribute, a => a.ExcelColumn);

            importConfiguration = null;
            updateConfiguration = null;

            if (IsImportOnly || IsImportAndUpdate)
            {
                importConfiguration = configurationBuilder.GetImportConfiguration(attributeToColumnMap);
            }

            if (IsUpdateOnly || IsImportAndUpdate)
            {
                updateConfiguration = configurationBuilder.GetUpdateConfiguration(attributeToColumnMap, ImportAttributesToUseAsKeyForUpdateVm.SelectedAttribute, ImportAttributesToUseAsKeyForUpdateVm.ExcelColumn);
            }
        }

        /// <summary>
        /// Dynamic data groups are always built directly here, without the
        /// OnCheckRegularAttributeGroups or CreateGroupViewModel hooks the regular groups go
        /// through.
        /// </summary>
        private ObservableCollection<ImportAttributesGroupViewModel> GetDynamicDataAttributesGroupVms()
        {
            return new ObservableCollection<ImportAttributesGroupViewModel>(
                attributeProvider.GetDynamicDataAttributesToUpdate().ToList()
                                 .Select(group => new ImportAttributesGroupViewModel(this, group, canBeDisabled: true)));
        }

        /// <summary>
        /// The first entry becomes the default mode when the list is assigned, and the mode flags
        /// match entries by their exact localized text.
        /// </summary>
        protected virtual ObservableCollection<string> GetImportOptions()
        {
            return new ObservableCollection<string>
                       {
                           Language.GetLang("LANG_IMPORT_NEW"),
                           Language.GetLang("LANG_UPDATE_EXISTING"),
                           Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING"),
                       };
        }

        /// <summary>
        /// Takes the provider's regular groups, passes them through OnCheckRegularAttributeGroups,
        /// then wraps each one with CreateGroupViewModel.
        /// </summary>
        protected virtual ObservableCollection<ImportAttributesGroupViewModel> GetRegularAttributesGroupVms()
        {
            IList<ImportAttributesGroup> regularAttributesGroups = attributeProvider.GetRegularAttributesToUpdate().ToList();
            regularAttributesGroups = OnCheckRegularAttributeGroups(regularAttributesGroups);

            return new ObservableCollection<ImportAttributesGroupViewModel>(regularAttributesGroups.Select(
                group => CreateGroupViewModel(@group)));
        }

        protected virtual ImportAttributesGroupViewModel CreateGroupViewModel(ImportAttributesGroup group)
        {
            return new ImportAttributesGroupViewModel(this, group, canBeDisabled: true);
        }

        /// <summary>
        /// Shuts Excel down before closing, with a false dialog result, so nothing is imported.
        /// </summary>
        private void Cancel()
        {
            excelImporter.QuitExcel();
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// A cancelled or dismissed dialog leaves every value unchanged. On OK, the first chosen
        /// path is stored, the importer is pointed at it and Excel is started. The sheet field is
        /// cleared directly, bypassing the setter, so assigning the new sheet list always runs the
        /// selection logic, even when the new workbook's first sheet has the same name as the old
        /// one.
        /// </summary>
        private void SelectFile()
        {
            var openFileDialogArgs = new OpenFileDialogArgs
            {
                Filter = Language.GetLang("LANG_EXCEL_FILE") + " (*.xls; *.xlsx; *.xlsb; *.xlsm)|*.xls; *.xlsx; *.xlsb; *.xlsm | " +
                Language.GetLang("LANG_ALL_FILES") + " (*.*) | *.*",
                MultiSelect = false
            };

            var result = openFileDialogService.OpenFileDialog(openFileDialogArgs);

            if (result.Result.HasValue && result.Result.Value == true)
            {
                SelectedFilePath = result.FileNames.First();
                IsValidFileSelected = true;

                excelImporter.FilePath = selectedFilePath;
                excelImporter.StartExcel(true);

                selectedSheetName = null;
                SheetNames = new ObservableCollection<string>(excelImporter.GetSheetNames());
            }
        }

        /// <summary>
        /// Gathers the ticked regular and dynamic rows, and adds the key row in the update modes or
        /// when UseUpdateKeyAlsoForImport is set. Excel is started again and the saved sheet
        /// reactivated before reading, and only these rows' columns are read, starting at
        /// StartRowForImporting.
        /// </summary>
        private void ImportSheet()
        {
            var dynamicRowsToImport = DynamicDataAttributesGroupVms.SelectMany(g => g.RowVms)
                                                                   .Where(a => a.IsToImport)
                                                                   .ToList();

            var regularRowsToImport = RegularAttributesGroupVms.SelectMany(g => g.RowVms)
                                                               .Where(a => a.IsToImport)
                                                               .ToList()
                                                               .Concat(dynamicRowsToImport)
                                                               .ToList();

            if (IsUpdateOnly || IsImportAndUpdate || UseUpdateKeyAlsoForImport)
                regularRowsToImport.Add(ImportAttributesToUseAsKeyForUpdateVm);

            excelImporter.StartExcel(false);
            excelImporter.SetActiveSheet(selectedSheetName);
            var dataTable = excelImporter.ReadSheet(StartRowForImporting, regularRowsToImport);

            // Rows whose cells are all null are dropped. If none remain, the user is warned before
            // any validation or transaction.
            var nonNullRows = dataTable.Rows.Where(row => row.Data.Any(cellData => cellData.Value != null)).AsList();
            if (nonNullRows.Any() == false)
            {
                messageBoxService.Warn(Language.GetLang("LANG_IMPORT_FAILED_NO_ROWS_TO_IMPORT"), Language.GetLang("LANG_WARNING"));
                return;
            }

            var errorMessages = new StringBuilder();
            IEnumerable<IImportError> errors;
            // Validation errors are shown as text, and the method returns before the progress
            // dialog, so no transaction is started.
            var rowVmsToUseInConfig = BeforeImportValidateSettingsForConfiguration(regularRowsToImport, out errors).ToList();
            var listErrors = errors.AsListOrEmpty();
            if (listErrors.Any())
            {
                listErrors.ForEach(error => errorMessages.AppendLine(error.ErrorMessage));
                showTextFileService.ShowText(errorMessages.ToString());
                return;
            }

            var importedEntities = new List<TEntity>();
            var updatedEntities = new List<TEntity>();
            // Added to each row through AddRowNumberDelta before the row is imported; with a start
            // row of 5 the delta is 4. The row numbers in exception messages are read after this
            // call.
            var rowNumberDelta = StartRowForImporting - 1;

            var rowCount = nonNullRows.Count;
            var current = 0;
            try
            {
            // The transaction begins inside the progress action. If building the configurations
            // fails, the message is appended and the action returns with the transaction still
            // open; the non-empty buffer then leads to the rollback below.
            progressDialogService.Execute(Language.GetLang("LANG_IMPORTING"), () =>
                                                                                  {
                                                                                      SqlExecuter.BeginTransaction();
                                                                                      progressDialogService.StartProgress(rowCount);

                                                                                      ImportConfiguration importConfiguration;
                                                                                      UpdateConfiguration updateConfiguration;
                                                                                      try
                                                                                      {
                                                                                          BuildConfigurations(rowVmsToUseInConfig, out importConfiguration, out updateConfiguration);
                                                                                      }
                                                                                      catch (Exception ex)
                                                                                      {
                                                                                          errorMessages.AppendLine(Language.GetLang("LANG_BUILDING_IMPORT_CONFIGURATION_FAILED") + Environment.NewLine +
                                                                                                                   "Exception: " + ex.Message);
                                                                                          return;
                                                                                      }

                                                                                      // The session is initialized only after both
                                                                                      // configurations are built, and completed once the
                                                                                      // loop ends or a row throws.
                                                                                      ImportSession.OnSessionInitialize();
                                                                                      // Per-row errors are appended while the loop
                                                                                      // continues, so every row is tried. An exception
                                                                                      // from a row appends a message numbered with that
                                                                                      // row and stops the loop, so the remaining rows are
                                                                                      // not processed.
                                                                                      foreach (var dataRow in nonNullRows)
                                                                                      {
                                                                                          current++;
                                                                                          progressDialogService.Step(current + " " + Language.GetLang("LANG_OF") + " " + rowCount);
                                                                                          try
                                                                                          {
                                                                                              dataRow.AddRowNumberDelta(rowNumberDelta);
                                                                                              IEnumerable<IImportErrorWithContext> errorList;
                                                                                              var success = ImportRow(dataRow, importConfiguration, updateConfiguration, importedEntities, updatedEntities, out errorList);
                                                                                              var errorsToList = errorList.AsListOrEmpty();
                                                                                              errorsToList.ForEach(error => errorMessages.AppendLine(error.ToString()));
                                                                                              if (success == false)
                                                                                              {
                                                                                                  ClearConfigurations(importConfiguration, updateConfiguration);
                                                                                                  return;
                                                                                              }
                                                                                          }
                                                                                          catch (Exception ex)
                                                                                          {
                                                                                              errorMessages.AppendLine($"[{Language.GetLang("LANG_ROW")} {dataRow.RowNumber}] Exception: {ex.Message}");
                                                                                              ClearConfigurations(importConfiguration, updateConfiguration);
                                                                                              ImportSession.OnSessionCompleted();
                                                                                              return;
                                                                                          }
                                                                                      }

                                                                                      ClearConfigurations(importConfiguration, updateConfiguration);
                                                                                      ImportSession.OnSessionCompleted();
                                                                                  }, new ProgressDialogSettings(true, false, false));
            }
            catch (Exception ex)
            {
                errorMessages.AppendLine("Exception: " + ex.Message);
            }

            // A single message of any kind rolls back every row in the batch: with 100 rows and
            // one failed row, nothing is saved. Excel is shut down and the dialog stays open so
            // the user can adjust the settings.
            if (errorMessages.Length > 0)
            {
                showTextFileService.ShowText(errorMessages.ToString());
                SqlExecuter.Rollback();
                excelImporter.QuitExcel();
            }
            else
            {
                // After the commit, updated entities go to the mediator's edit action before the
                // imported ones go to its add action. The summary uses the singular type name only
                // for a count of exactly 1, so 0 and 2 both use the plural, for example "0 … were
                // imported." followed by "3 … were updated.".
                SqlExecuter.Commit();
                excelImporter.QuitExcel();
                scope.For<TEntity>().Edit.Execute(updatedEntities, ignore => true);
                scope.For<TEntity>().Add.Execute(importedEntities, ignore => true);
                scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(TEntity)), typeof(TEntity));
                var message = $"{importedEntities.Count}";
                if (importedEntities.Count == 1)
                    message += " " + NameToTypeMapping.GetTranslatedSingularNameForType(typeof(TEntity)) + " " + Language.GetLang("LANG_WAS_IMPORTED") + ".";
                else
                    message += " " + NameToTypeMapping.GetTranslatedPluralNameForType(typeof(TEntity)) + " " + Language.GetLang("LANG_WERE_IMPORTED") + ".";
                message += $"{Environment.NewLine}{updatedEntities.Count}";
                if (updatedEntities.Count == 1)
                    message += " " + NameToTypeMapping.GetTranslatedSingularNameForType(typeof(TEntity)) + " " + Language.GetLang("LANG_WAS_UPDATED") + ".";
                else
                    message += " " + NameToTypeMapping.GetTranslatedPluralNameForType(typeof(TEntity)) + " " + Language.GetLang("LANG_WERE_UPDATED") + ".";
                messageBoxService.Inform(message, Language.GetLang("LANG_IMPORT_FROM_EXCEL"));
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Null-safe, because in a single mode one of the two configurations was never built.
        /// </summary>
        private void ClearConfigurations(ImportConfiguration importConfiguration, UpdateConfiguration updateConfiguration)
        {
            importConfiguration?.Clear();
            updateConfiguration?.Clear();
        }

        /// <summary>
        /// Does nothing without a selected sheet. The start row is the header row plus one, and the
        /// import is enabled only when that is above zero: a header row of 3 gives start row 4 and
        /// enables it, while -1 gives start row 0 and leaves it disabled.
        /// </summary>
        private void UpdateStartRowForImporting()
        {
            if (string.IsNullOrEmpty(selectedSheetName))
            {
                return;
            }

            StartRowForImporting = excelImporter.FindHeaderRow() + 1;

            if (StartRowForImporting > 0)
            {
                importFileEnabled = true;
                ImportFileCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Reads the header cells and matches them against every attribute row, key row first, then
        /// regular, then dynamic, letting ImportUtils set each row's column. Duplicate matches are
        /// reported with the matcher's message. A wait cursor is shown while this runs.
        /// </summary>
        private void UpdateMatchingHeaders()
        {
            var startRow = excelImporter.FindHeaderRow();
            var headers = excelImporter.ReadRow(startRow);

            Cursor.Current = Cursors.WaitCursor;
            IList<ImportAttributesRowViewModel> rowsToUpdate = new List<ImportAttributesRowViewModel>()
                                                                   {
                                                                       ImportAttributesToUseAsKeyForUpdateVm
                                                                   };

            rowsToUpdate = rowsToUpdate
                .Concat(RegularAttributesGroupVms.SelectMany(g => g.RowVms))
                .Concat(DynamicDataAttributesGroupVms.SelectMany(g => g.RowVms))
                .ToList();

            var result = ImportUtils.FindMatchingHeaders(headers, rowsToUpdate, AttributeDescriptorBuilder);
            if (result.DuplicateMatchedHeadersFound)
            {
                messageBoxService.Inform(Language.GetLang("LANG_DUPLICATE_MATCHING_HEADERS_FOUND") + "\n\n" + result.Message, Language.GetLang("LANG_WARNING"));
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Declining keeps the current column assignments; the sheet has already been activated and
        /// the start row updated before this question is asked.
        /// </summary>
        private bool ConfirmUpdateMatchingHeaders()
        {
            return messageBoxService.Confirm(Language.GetLang("LANG_CONFIRM_UPDATE_OF_INCLUDED_FIELDS"), string.Empty);
        }

        #endregion Private methods
    }
}
