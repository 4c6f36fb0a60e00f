using System.Collections.Generic;
using System.Linq;

using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Frontend.Controls.WPF;
using Desktop.Common.Commands;
using System.Windows.Controls;
using Desktop.Common.MainViews;

namespace Galtenix.Client.MainViews.Documents
{
    /// <summary>
    /// Import and export tab of the document module, registered under the reports tab type.
    /// </summary>
    class DocumentImportExportTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;

        public DocumentImportExportTab(Mediator scope, ICommandFactory cmdFactory, IPerspectiveModule module) : base(TabType.Reports, TabFocusBehavior.OwnTab)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.module = module;
        }

        /// <summary>
        /// Empty rule set, so nothing hides this tab.
        /// </summary>
        protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
        {
            return Enumerable.Empty<Desktop.Common.IVisibilityRule>();
        }
    }
}
