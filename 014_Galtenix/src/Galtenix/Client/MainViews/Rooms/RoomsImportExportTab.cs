using Desktop.Common;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands;
using Languages;
using Desktop.Common.MainViews;
using Desktop.Common.Focus;
using Desktop.Rooms.Reports;

namespace Galtenix.Client.MainViews.Rooms
{
    /// <summary>
    /// Import/export tab for rooms. It is registered under TabType.ImportExport and, like the BIM tab,
    /// is not left when the focus moves to a list.
    /// </summary>
    internal class RoomsImportExportTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;
        private readonly IMenuItemProvider reportMenuItemProvider;

        public RoomsImportExportTab(Mediator scope,
                                 ICommandFactory cmdFactory,
                                 IPerspectiveModule module,
                                 IRoomReportMenuItemProvider reportMenuItemProvider)
            : base(TabType.ImportExport, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.module = module;
            this.reportMenuItemProvider = reportMenuItemProvider;
            Header = Language.GetLang("LANG_IMPORT_OR_EXPORT");
        }
        
        /// <summary>
        /// Returns an empty rule list, so this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }
    }
}
