/*
 * Builds the Systems toolbar tab. Visibility depends on whether the current user has system read
 * rights. OnBuildGroups assembles five groups in fixed order: general, document, membership,
 * system and search. Three of them are built by the factory methods shown here from commands made
 * by the shared command factory and bound to the shared Mediator scope. The CAD clients and the
 * swap-article provider are stored from the constructor for the other group builders.
 */
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Wcf;
using Desktop.Common.Images.Commands;
using Desktop.Common.Firms.Commands;
using Desktop.Systems.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Common.Tabs
{
    internal partial class SystemsTab : ToolbarTabViewModel
    {
        private readonly ICommandFactory cmdFactory;
        private readonly IDbToArchiCadWcfClient acClient;
        private readonly IDbToRevitWcfClient revitClient;
        private readonly SwapArticleMenuItemProvider swapArticleMenuItemProvider;
        /// <summary>
        /// Used by the visibility rule; the rule is built from the user passed in at construction.
        /// </summary>
        private readonly IUser currentUser;
        private readonly Mediator scope;

        /// <summary>
        /// All dependencies are stored before any group is built, since OnBuildGroups reads them
        /// through the factory methods.
        /// </summary>
        public SystemsTab(Mediator scope, IUser currentUser, ICommandFactory cmdFactory, IDbToArchiCadWcfClient acClient, IDbToRevitWcfClient revitClient, SwapArticleMenuItemProvider swapArticleMenuItemProvider) : base(TabType.Systems, TabFocusBehavior.KeepCurrent)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;
            this.acClient = acClient;
            this.revitClient = revitClient;
            this.swapArticleMenuItemProvider = swapArticleMenuItemProvider;
            Header = Language.GetLang("LANG_SYSTEM");
        }
        #region VulcanRibbonElementViewModel

        /// <summary>
        /// This rule is the only visibility condition, so the tab shows exactly when the user has
        /// system read rights under HideIfNoSystemReadRightsRule.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule> { new HideIfNoSystemReadRightsRule(currentUser) };
        }

        #endregion

        #region VulcanRibbonTabViewModel

        /// <summary>
        /// Group order in this list is the order shown on the tab.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            return new List<ToolbarGroupViewModel>
            {
                CreateGeneralGroup(),
                CreateDocumentGroup(),
                CreateMembershipGroup(),
                CreateSystemGroup(),
                CreateSearchGroup()
            };
        }

        #endregion

        /// <summary>
        /// These buttons work on occurrences: adding or linking files and adding an image through
        /// the generic AddImageForEntityCommand closed over Occurrence. Unlike DocumentsTab, no
        /// button here sets UseLargeIcon.
        /// </summary>
        private ToolbarGroupViewModel CreateDocumentGroup()
        {
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<AddOccurrenceFileCommand>(), "DocumentIcon", "AddIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_OCCURRENCE_ADD_DOCUMENT",
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<LinkFilesToOccurrencesCommand>(), "DocumentIcon", "LinkIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_OCCURRENCE_LINK_TO_DOCUMENT",
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<AddImageForEntityCommand<Occurrence>>(), "ImageIcon", "AddIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_OCCURRENCE"
                }
            }, 2)
            {
                Header = Language.GetLang("LANG_DOCUMENTS"),
                IconName = "ComponentIconBw"
            };
        }
        /// <summary>
        /// Membership commands link components into systems and convert between system and base
        /// components. The last button sets no ToolTipConstant.
        /// </summary>
        private ToolbarGroupViewModel CreateMembershipGroup()
        {
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<AddMemberCommand>(), "SystemIcon", "LinkIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_MAKE_COMPONENT_BECOME_MEMBER",
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<AddToSystemCommand>(), "SystemIcon", "AddIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_CONNECT_TO_SYSTEM",
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<SelectSystemsConnectedToOccurrenceCommand>(), "SystemComponentIcon", "LinkIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_SYSTEM_MEMBERSHIPS",
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<PromoteToSystemComponentCommand>(), "SystemComponentIcon", "SwapIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_CONVERT_TO_SYSTEM_COMPONENT",
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ConvertMemberToBaseComponentCommand>(), "SystemComponentIcon", "SwapIcon"),
            }, 2)
            {
                Header = Language.GetLang("LANG_SYSTEM_MEMBERSHIP"),
                IconName = "ComponentIconBw"
            };
        }

        /// <summary>
        /// System create, delete, copy and supplier commands. The supplier button has no tooltip,
        /// and this group passes 0 as its second argument where the other two groups here pass 2.
        /// </summary>
        private ToolbarGroupViewModel CreateSystemGroup()
        {
            return new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateSystemCommand>(), "SystemIcon", "AddIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_ADD_SYSTEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteSystemCommand>(), "SystemIcon", "RemovePermanentlyIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_SYSTEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CopySystemCommand>(), "SystemIcon", "CopyIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_COPY_SYSTEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SetSystemSupplierCommand>(), "SystemIcon", "CompanyIcon")
                }, 0)
            {
                Header = Language.GetLang("LANG_SYSTEM"),
                IconName = "SystemIconBw"
            };
        }
    }
}
