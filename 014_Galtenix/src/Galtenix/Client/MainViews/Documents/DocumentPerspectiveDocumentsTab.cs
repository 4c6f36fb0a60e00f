using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using System.Collections.Generic;

namespace Galtenix.Client.MainViews.Documents
{
    /// <summary>
    /// Main ribbon tab of the document module, focused as its own tab.
    /// </summary>
    class DocumentPerspectiveDocumentsTab : ToolbarTabViewModel
    {
        private readonly ICommandFactory cmdFactory;
        private readonly IUserPermission currentUser;
        private readonly Mediator scope;

        public DocumentPerspectiveDocumentsTab(Mediator scope, IUserPermission currentUser, ICommandFactory cmdFactory) : 
            base(TabType.Documents, TabFocusBehavior.OwnTab)
        { 
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;
            Header = Language.GetLang("LANG_DOCUMENTS");
        }

        /// <summary>
        /// No visibility rules apply to this tab.
        /// </summary>
        protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
        {
            return new List<Desktop.Common.IVisibilityRule>();
        }
    }
}
