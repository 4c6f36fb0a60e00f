using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Notification;
using Domain;

namespace SYVARO.Articles.Commands
{
    /// <summary>
    /// Lets the user pick an article as sub article. When a button is clicked the GuiElementButton is passed to this
    /// command's Execute-method as command parameter and receives the chosen article as command result.
    /// </summary>
    /// <seealso cref="Desktop.Common.Commands.MidafenCommand" />
    public class SetSubArticleCommand : MidafenCommand
    {
        private readonly SubArticleCategory category;

        public SetSubArticleCommand(Mediator scope, SubArticleCategory category) : base(scope)
        {
            this.category = category;
        }

        public override string Title
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// When called from a form button, no selected article is needed; the button receives the
        /// result.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (parameter is GuiElementButton)
            {
                return true;
            }

            return this.Scope.For<Article>().Selection.Get().Count >= 1;
        }

        public override void Execute(object parameter)
        {
            // The parameter is captured so the chosen article goes back to the button that started
            // the command.
            SYVARO.Dialogs.ArticleSingle(this.Scope.Views.DialogOwner, article => this.AssignSubArticle(parameter, article), true);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
                   {
                   };
        }

        private void AssignSubArticle(object parameter, Article articleAsSub)
        {
            // A null parameter or cancelled pick leaves the button unchanged.
            if (parameter == null)
            {
                return;
            }

            if (articleAsSub == null)
            {
                return;
            }

            // A non-null parameter must be a GuiElementButton, or this cast throws.
            GuiElementButton buttonObject = (GuiElementButton)parameter;
            buttonObject.SetCommandResult(articleAsSub);
        }
    }
}
