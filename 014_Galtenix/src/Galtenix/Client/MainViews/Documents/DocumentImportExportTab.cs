/*
 * Builds the import/export ribbon tab of the documents perspective. It has a single Export group
 * holding one large download button, which pairs the shared Mediator scope with a command from the
 * command factory. The tab is typed TabType.Reports with its own focus behaviour and adds no
 * visibility rules.
 */
using System.Collections.Generic;
using System.Linq;

using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Frontend.Controls.WPF;
using Desktop.Common.Commands;
using System.Windows.Controls;
using Desktop.Common.MainViews;
using Desktop.Common.FileClassifications.Commands;
using Languages;

namespace Galtenix.Client.MainViews.Documents
{
    class DocumentImportExportTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;

        /// <summary>
        /// TabType.Reports is also used by the companies' import/export tab. The header is
        /// localised once, at construction.
        /// </summary>
        public DocumentImportExportTab(Mediator scope, ICommandFactory cmdFactory, IPerspectiveModule module) : base(TabType.Reports, TabFocusBehavior.OwnTab)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.module = module;
            Header = Language.GetLang("LANG_IMPORT_OR_EXPORT");
        }

        /// <summary>
        /// The export of the selected classification's documents (all of them when only the project
        /// is selected).
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // A new group and button are built on every call, with the command requested from the
            // factory each time.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DownloadFileClassificationDocumentsCommand>(), "DocumentIcon", "DownIcon")
                    {
                        // The only button here, drawn large, with the document icon and a down
                        // overlay.
                        UseLargeIcon = true
                    }
                })
                {
                    Header = Language.GetLang("LANG_EXPORT"),
                    IconName = "ReportsAndExportsIconBw"
                }
            };
        }

        /// <summary>
        /// Empty rules, so no tab-level visibility condition applies.
        /// </summary>
        protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
        {
            return Enumerable.Empty<Desktop.Common.IVisibilityRule>();
        }
    }
}
