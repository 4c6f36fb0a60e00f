/*
 * Wraps a built-in ReportLevel as a tree node whose Name reads and writes the domain object
 * directly, without the rename buffering that project levels use.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;

namespace Desktop.Reports.ReportViewModels
{

    public class BuiltInReportLevelViewModel : ReportLevelViewModel
    {
        public BuiltInReportLevelViewModel(IReportContextMenuCommandFactory contextMenuFactory, ReportLevel reportLevel)
            : base(contextMenuFactory, reportLevel)
        {
        }
        
        public override string Name
        {
            get => ReportLevel.Name;
            set => ReportLevel.Name = value;
        }
    }
}
