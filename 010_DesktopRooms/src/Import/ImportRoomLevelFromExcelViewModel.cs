/*
 * Sets up the Excel import of room levels on top of the shared entity import view model.
 * Initialize picks the localized "update existing" option as the default and passes the session
 * view model to every room-level parent attribute group. CreateImportSession builds a room-level
 * session from the current project's room function structure names and the injected builder, wraps
 * it in a view model and sets its IsImporting flag from the current option. Each later option
 * change sets that flag again, so it follows the selected option.
 */
using System.Linq;
using Domain;
using Integration.Concepts.Import;
using Integration.Concepts.Import.RoomLevelImporter;
using Integration.Office;
using Integration.Office.Import;
using Frontend.WPF.Dialogs;
using Frontend.Controls.WPF.Progress;
using Frontend.WPF.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Import
{
    /// <summary>
    /// ViewModel for importing room levels from excel.
    /// </summary>
    public class ImportRoomLevelFromExcelViewModel : ImportEntityFromExcelViewModelBase<RoomLevel>
    {
        /// <summary>
        /// Read together with the project id only when a session is created, to look up room
        /// function structure names.
        /// </summary>
        private readonly IItemCache itemCache;
        private readonly IProject project;
        /// <summary>
        /// Passed unchanged to each RoomLevelImportSession this view model creates.
        /// </summary>
        private readonly IDbItemBuilder<RoomLevel> builder;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportRoomLevelFromExcelViewModel"/> class.
        /// </summary>
        /// <param name="openFileDialogService">
        /// The open File Dialog Service.
        /// </param>
        /// <param name="progressDialogService">
        /// The progress Dialog Service.
        /// </param>
        /// <param name="messageBoxService">
        /// The message Box Service.
        /// </param>
        /// <param name="importerService">
        /// The importer Service.
        /// </param>
        /// <param name="attributeProvider">
        /// The attribute Provider.
        /// </param>
        /// <param name="scope">
        /// The scope.
        /// </param>
        public ImportRoomLevelFromExcelViewModel(
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IOpenFileDialogService openFileDialogService,
            IProgressDialogService progressDialogService,
            IMessageBoxService messageBoxService,
            IShowTextFileService showTextFileService,
            IImporterService<RoomLevel> importerService,
            RoomLevelConfigurationBuilder configurationBuilder,
            IExcelAttributeProvider attributeProvider,
            Mediator scope,
            ICreateNewItemFactory createNewItemFactory,
            ISqlExecuter sqlExecuter,
            IWrapperForExcel wrapperForExcel,
            IItemCache itemCache,
            IProject project,
            IDbItemBuilder<RoomLevel> builder)
            : base(itemPropertyMapperFactory, openFileDialogService, progressDialogService, messageBoxService, showTextFileService, importerService, configurationBuilder, attributeProvider, scope, createNewItemFactory, sqlExecuter, wrapperForExcel)
        {
            this.itemCache = itemCache;
            this.project = project;
            this.builder = builder;
        }

        /// <summary>
        /// Joins the two localized texts with one space, giving "&lt;identification option for&gt;
        /// &lt;function&gt;".
        /// </summary>
        public override string IdentificationOptionForEntityLabel => Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR") + " " + Language.GetLang("LANG_FUNCTION");

        public override void Initialize()
        {
            // The steps below read ImportOptions, RegularAttributesGroupVms and ImportSession, so
            // they run after the base set-up.
            base.Initialize();

            // Matches option labels against the localized text with CultureEquals; if no label
            // matches, FirstOrDefault gives null and no option is selected.
            this.SelectedImportOption = this.ImportOptions.FirstOrDefault(o => o.CultureEquals(Language.GetLang("LANG_UPDATE_EXISTING")));

            this.RegularAttributesGroupVms.Where(group => group is RoomLevelParentGroupViewModel).Cast<RoomLevelParentGroupViewModel>().ForEach(group =>
            {
                // The `as` cast gives null when the session is not a
                // RoomLevelImportSessionViewModel, and each group then holds null.
                group.ImportSessionVm = this.ImportSession as RoomLevelImportSessionViewModel;
            });
        }

        /// <summary>
        /// Parent-level groups get their own view model, which receives this view model as well as
        /// the group; every other group type uses the base view model.
        /// </summary>
        protected override ImportAttributesGroupViewModel CreateGroupViewModel(ImportAttributesGroup group)
        {
            if (group is RoomLevelParentImportAttributesGroup)
            {
                return new RoomLevelParentGroupViewModel(this, group as RoomLevelParentImportAttributesGroup);
            }

            return base.CreateGroupViewModel(group);
        }

        protected override IImportSession<RoomLevel> CreateImportSession()
        {
            // The names come from the item cache for the current project id, read once each time a
            // session is built.
            var importSession = new RoomLevelImportSession(RoomLevelImportUtils.GetRoomFunctionStructureNames(this.itemCache, project.Id), builder);
            var importSessionVm = new RoomLevelImportSessionViewModel(importSession);
            // Sets the flag before the session is returned, so it is right from the start and not
            // only after the first option change.
            UpdateImportSessionIsImporting(importSessionVm);
            return importSessionVm;
        }

        protected override void OnSelectedImportOptionChanged()
        {
            // Keeps the session's IsImporting flag in step with the newly selected option.
            UpdateImportSessionIsImporting(ImportSession);
        }

        private void UpdateImportSessionIsImporting(IImportSession<RoomLevel> importSession)
        {
            var taskFunctionTypeImportSession = importSession as RoomLevelImportSessionViewModel;
            // Any other session type is left untouched.
            if (taskFunctionTypeImportSession != null)
            {
                // True for the import-only and the import-and-update options; any other option
                // sets it to false.
                taskFunctionTypeImportSession.IsImporting = IsImportOnly || IsImportAndUpdate;
            }
        }
    }
}
