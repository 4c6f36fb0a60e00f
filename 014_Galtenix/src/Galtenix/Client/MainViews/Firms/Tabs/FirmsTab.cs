/*
 * Builds the main companies ribbon tab as two groups: company create, delete and copy, and contact
 * person create and delete. Every button is large and pairs the shared Mediator scope with a
 * command from the command factory. Each also names a company or user icon plus an action overlay.
 * The tab is typed TabType.Firms with its own focus behaviour, has no visibility rules, and
 * rebuilds its groups on each OnBuildGroups call.
 */
using Desktop.Common.Commands;
using Desktop.Common.Firms.Commands;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Languages;
using System.Collections.Generic;

namespace Galtenix.Client.MainViews.Firms.Tabs
{
    internal class FirmsTab : ToolbarTabViewModel
    {
        private readonly ICommandFactory cmdFactory;
        private readonly Mediator scope;

        /// <summary>
        /// TabType.Firms distinguishes this tab from the import/export tab, which uses
        /// TabType.Reports; the header is localised once, at construction.
        /// </summary>
        public FirmsTab(Mediator scope, ICommandFactory cmdFactory) : base(TabType.Firms, TabFocusBehavior.OwnTab)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;

            Header = Language.GetLang("LANG_COMPANIES");
        }

        /// <summary>
        /// Empty list, so no tab-level visibility condition applies.
        /// </summary>
        protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
        {
            return new List<Desktop.Common.IVisibilityRule>();
        }

        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // A fresh list per call; groups are returned in the order they are added.
            var _operationGroups = new List<ToolbarGroupViewModel>();

            // The company group comes first, with its buttons in create, delete, copy order.
            _operationGroups.Add(
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateFirmCommand>(), "CompanyIcon", "AddIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_NEW_COMPANY"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFirmCommand>(), "CompanyIcon", "RemovePermanentlyIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_COMPANY"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CopyFirmCommand>(), "CompanyIcon", "CopyIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_COPY_COMPANY"
                    }
                })
                {
                    Header = Language.GetLang("LANG_COMPANY"),
                    IconName = "CompanyIconBw"
                });

            // The contact group comes second and, unlike the company group, has no copy action.
            _operationGroups.Add(
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateFirmContactCommand>(), "UserIcon", "AddIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_NEW_CONTACT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFirmContactCommand>(), "UserIcon", "RemovePermanentlyIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_CONTACT"
                    }
                })
                {
                    // Plural contact key for the group header, whereas FirmsViewMenuProvider
                    // labels its pane with the singular LANG_CONTACT_PERSON.
                    Header = Language.GetLang("LANG_CONTACT_PERSONS"),
                    IconName = "UserIconBw"
                });
            // Callers receive the company group before the contact group.
            return _operationGroups;
        }

    }

}
