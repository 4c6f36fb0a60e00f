/*
 * End-of-rename logic shared by the folder level types. Subclasses supply how the level is saved
 * and which event announces it.
 */
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public abstract class RenameHandlerBase<TLevel> : IRenameHandler where TLevel : ReportLevelBase
    {
        private readonly IMessageBoxService messageBoxService;

        protected RenameHandlerBase(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
        }

        public void OnFinishedRenaming(ProjectReportLevelViewModelBase reportLevelViewModel)
        {
            // Only a modified level is saved. The cast gives subclasses null for a level that
            // isn't a TLevel, and they guard against it. The after-event is raised whether or not
            // the save succeeded.
            if (reportLevelViewModel.ReportLevel.IsAttributesModified)
            {
                if (!Save(reportLevelViewModel.ReportLevel as TLevel))
                {
                    messageBoxService.Error(Language.GetLang("LANG_FAILED_TO_SAVE_ITEM"));
                }
                FireAfterAddEvent(reportLevelViewModel.ReportLevel as TLevel);
            }

            // Unsubscribes in every case, pairing with the subscription made when rename mode
            // starts.
            reportLevelViewModel.OnRenamed -= OnFinishedRenaming;
        }

        protected abstract bool Save(TLevel reportLevel);

        protected abstract void FireAfterAddEvent(TLevel reportLevel);
    }
}
