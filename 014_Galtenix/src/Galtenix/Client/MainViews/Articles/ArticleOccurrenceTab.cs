/*
 * Builds the occurrence tab of the article perspective as a single button group. Its first three
 * buttons are specific to this tab. The remaining buttons come from the rooms occurrence tab's
 * CreateMoveAndCadButtons, so articles and rooms show the same move, swap and CAD buttons. The two
 * WCF clients and the two menu item providers are held only to be passed into that shared factory.
 * All buttons share the tab's mediator scope.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Articles;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Wcf;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Articles
{
    internal class ArticleOccurrenceTab : ToolbarTabViewModel
    {
        #region Fields
        private readonly IUser currentUser;
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider;
        private readonly SwapArticleMenuItemProvider swapArticleMenuItemProvider;
        private readonly IDbToArchiCadWcfClient wcfClientAc;
        private readonly IDbToRevitWcfClient wcfClientRevit;
        #endregion

        #region Constructors
        /// <summary>
        /// The focus behavior is None, as for the main article tab; the header is resolved from its
        /// language key here.
        /// </summary>
        public ArticleOccurrenceTab(Mediator scope, IUser currentUser, ICommandFactory cmdFactory, IDbToArchiCadWcfClient wcfClientAc, IDbToRevitWcfClient wcfClientRevit, MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider, SwapArticleMenuItemProvider swapArticleMenuItemProvider)
            : base(TabType.Occurences, TabFocusBehavior.None)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;
            this.wcfClientAc = wcfClientAc;
            this.wcfClientRevit = wcfClientRevit;
            this.moveOccurrencesMenuItemProvider = moveOccurrencesMenuItemProvider;
            this.swapArticleMenuItemProvider = swapArticleMenuItemProvider;
            Header = Language.GetLang("LANG_OCCURRENCE");
        }
        #endregion

        #region Functions
        /// <summary>
        /// One occurrence group: open the item, delete, split, move, swap and show in a CAD program.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The fixed array is concatenated with the shared buttons before the group is built.
            // The group therefore shows these three buttons first, then whatever the shared
            // factory returns. The Revit client is passed before the ArchiCAD one there, the
            // reverse of this constructor's order.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<Desktop.Rooms.Commands.OpenArticleForOccurrenceCommand>(), "ArticleIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_OPEN_OCCURRENCE_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteOccurrenceCommand>(), "OccurrenceIcon", "RemovePermanentlyIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_OCCURRENCE"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SplitOccurrenceCommand>(), "OccurrenceIcon", "SplitIcon")
                }.Concat(Rooms.RoomsOccurrenceTab.CreateMoveAndCadButtons(scope, cmdFactory, moveOccurrencesMenuItemProvider, swapArticleMenuItemProvider, wcfClientRevit, wcfClientAc)), 2)
                {
                    Header = Language.GetLang("LANG_OCCURRENCE"),
                    IconName = "OccurrenceIconBw"
                }
            };
        }

        /// <summary>
        /// An empty list, so this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
        #endregion
    }
}
