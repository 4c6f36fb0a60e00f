/*
 * Adds two-phase renaming to user-defined report levels. While rename mode is on, Name edits go to
 * a buffer and the domain level keeps its old name. Turning rename mode off writes the buffer to
 * the level and fires OnRenamed, a WeakEvent created in the constructor.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;
using Infrastructure.Notification;

namespace Desktop.Reports.ReportViewModels
{
    public abstract class ProjectReportLevelViewModelBase : ReportLevelViewModel
    {
        private bool isInRenameMode;
        private string editModeName;

        protected ProjectReportLevelViewModelBase(
            IReportContextMenuCommandFactory contextMenuFactory,
            ReportLevelBase reportLevel)
            : base(contextMenuFactory, reportLevel)
        {
            editModeName = reportLevel.Name;
            OnRenamed = new WeakEvent<ProjectReportLevelViewModelBase>();
        }

        public WeakEvent<ProjectReportLevelViewModelBase> OnRenamed { get; set; }
        public override bool IsRoot => false;
        public bool CanRename => true;

        public override bool RenameMode
        {
            get => isInRenameMode;
            set
            {
                if (!CanRename)
                {
                    Name = ReportLevel.Name;
                    OnRenamed?.Fire(this);
                    return;
                }

                isInRenameMode = value;
                Notify(nameof(RenameMode));

                // isInRenameMode is cleared before Name is assigned, so the assignment reaches
                // ReportLevel.Name instead of the buffer. For example, a buffer holding "Q2" over
                // a level named "Q1" leaves the level named "Q2" and resyncs the buffer to it.
                // Setting the mode to false while it is already off still commits and fires.
                if (!isInRenameMode)
                {
                    Name = editModeName;
                    editModeName = ReportLevel.Name;
                    OnRenamed?.Fire(this);
                }
            }
        }

        public override string Name
        {
            get => isInRenameMode ? editModeName : ReportLevel.Name;
            set
            {
                if (isInRenameMode)
                    editModeName = value;
                else
                {
                    ReportLevel.Name = value;
                    Notify(nameof(Name));
                }
            }
        }

        public int Id => ReportLevel?.Id ?? 0;
        public string Description { get; set; }
    }
}
