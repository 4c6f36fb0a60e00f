/*
 * Builds the companies import/export ribbon tab. It has one group with two large buttons that, by
 * their tooltip keys, import or update companies and their contacts. Each button combines the
 * Mediator scope with a command from the command factory. The tab is typed TabType.Reports, uses
 * the same localised header as the documents perspective's import/export tab, and adds no
 * visibility rules.
 */
using Desktop.Common.Commands;
using Desktop.Common.Firms.Commands;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Languages;
using System.Collections.Generic;

namespace Galtenix.Client.MainViews.Firms.Tabs
{
    internal class CompanyImportExportTab : ToolbarTabViewModel
    {
        private readonly ICommandFactory cmdFactory;
        private readonly Mediator scope;

        /// <summary>
        /// TabType.Reports sets this tab apart from FirmsTab, which is typed TabType.Firms.
        /// </summary>
        public CompanyImportExportTab(Mediator scope, ICommandFactory cmdFactory) : base(TabType.Reports, TabFocusBehavior.OwnTab)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            Header = Language.GetLang("LANG_IMPORT_OR_EXPORT");
        }

        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // A fresh list is built on each call, so groups and buttons are not shared between
            // builds.
            var _operationGroups = new List<ToolbarGroupViewModel>();


            _operationGroups.Add(
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ImportCompanyCommand>(), "CompanyIcon", "ImportIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMPORT_OR_UPDATE_COMPANIES_FROM_EXCEL"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ImportFirmContactCommand>(), "UserIcon", "ImportIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMPORT_OR_UPDATE_CONTACTS_FROM_EXCEL"
                    }
                })
                {
                    // The group header uses the same LANG_IMPORT_OR_EXPORT key as the tab header.
                    Header = Language.GetLang("LANG_IMPORT_OR_EXPORT"),
                    IconName = "ReportsAndExportsIconBw"
                });

            return _operationGroups;
        }

        /// <summary>
        /// Empty rules, so no tab-level visibility condition applies.
        /// </summary>
        protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
        {
            return new List<Desktop.Common.IVisibilityRule>();
        }
    }

}
