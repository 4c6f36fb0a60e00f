/*
 * Builds the Export ribbon tab, which passes TabFocusBehavior.Activate to its base and has two
 * groups. One is a PDF reports dropdown whose entries come from the injected menu item provider.
 * The other is an Excel export button. The dropdown is wired to the perspective-level mediator,
 * while the Excel button and its rule use the common mediator, so the two groups are tied to
 * different mediator types. The tab carries no rules of its own; only the Excel group hides, and
 * it does so when no list has focus.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Lists.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.WPF.Icons;
using Torvoza.Galtenix.Language;
using SYVARO.VisibilityRules;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    public class ExportTab : ToolbarTabViewModel
    {
        /// <summary>
        /// Supplies the dropdown's menu entries; the tab only hands it on to the dropdown.
        /// </summary>
        private readonly IMenuItemProvider reportMenuItemProvider;
        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar.
        /// </summary>
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// The perspective's mediator, for the current generation's dropdowns.
        /// </summary>
        private readonly Frontend.Infrastructure.Notification.Mediator perspectiveScope;
        /// <summary>
        /// Common mediator used by the Excel button and by the list-focus rule on its group.
        /// </summary>
        private readonly Desktop.Common.Notification.Mediator scope;

        public ExportTab(Desktop.Common.Notification.Mediator scope, IMenuItemProvider reportMenuItemProvider, ICommandFactory commandFactory, Frontend.Infrastructure.Notification.Mediator perspectiveScope)
            : base(TabType.Export, TabFocusBehavior.Activate)
        {
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.perspectiveScope = perspectiveScope;
            this.reportMenuItemProvider = reportMenuItemProvider;

            // The header is resolved once, at construction, from LANG_EXPORT.
            Header = Language.GetLang("LANG_EXPORT");
        }

        /// <summary>
        /// Every call creates new group, dropdown and command objects.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            var result = new List<ToolbarGroupViewModel>();

            // The dropdown takes its label as resolved text and gets the provider directly rather
            // than a command. This group uses the constructor without the trailing numeric
            // argument that some other tabs pass.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_PDF_REPORTS"), "export_and_report", "ExportPdfColor32", perspectiveScope, reportMenuItemProvider)
                                                     {
                                                         ToolTipConstant = "LANG_TOOLTIP_PDF_REPORTS",
                                                         UseLargeIcon = true
                                                     }
                                                 })
                          {
                              Header = Language.GetLang("LANG_PDF_REPORTS"),
                              LargeImageSource = IconManager.GetExportAndReportImage("ExportAndReport32")
                          });

            // The named visibilityRules argument attaches HideIfListNotInFocusRule to this group
            // alone, so the Excel button can disappear while the tab and the PDF group stay.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<ExportListToExcelCommand>(), "export_and_report", "ExportExcel32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_EXPORT_LIST_TO_EXCEL"
                                                     }
                                                 },
                                                 visibilityRules : new Desktop.Common.VisibilityRules.VisibilityRules
                                                                   {
                                                                       new HideIfListNotInFocusRule(scope)
                                                                   })
                          {
                              Header = Language.GetLang("LANG_EXCEL_EXPORT"),
                              LargeImageSource = IconManager.GetExportAndReportImage("ExportExcel32")
                          });

            return result;
        }

        /// <summary>
        /// An empty list gives the tab no tab-level rules; hiding is done per group instead.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
    }
}
