/*
 * Deletes the articles selected in the mediator scope once the user confirms in a dialog.
 * CanExecute and Execute both read the current article selection from the scope. The removal
 * itself is handed to ErrorHandledDelete with the injected SQL executer. GetMinimumPermissions
 * adds a static rule that the project's current user has at least write equipment permission.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.Commands;
using Frontend.WPF.Dialogs;
using Article = Domain.Article;
using IProject = Domain.IProject;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace SYVARO.Articles.Commands
{
    public class DeleteArticleCommand : MidafenCommand
    {
        #region Member

        /// <summary>
        /// Executer passed to ErrorHandledDelete when the delete runs.
        /// </summary>
        private ISqlExecuter sqlExecuter;
        IProject project;

        #endregion

        #region Constructor

        public DeleteArticleCommand(Mediator scope, ISqlExecuter sqlExecuter, IProject project)
            : base(scope)
        {
            this.project = project;
            this.sqlExecuter = sqlExecuter;
        }

        #endregion

        #region Properties

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_DELETE_ARTICLE");
            }
        }

        #endregion

        #region Public

        public override bool CanExecute(object parameter)
        {
              // The command is enabled only when every selected article exists, has been saved and
              // has a permission value no higher than PermissionLevel.Write.
              var selection = Scope.For<Article>().Selection.Get();

              if (selection.Any())
              {
                    return selection.All(a => a != null && !a.IsNew && a.UserPermission <= PermissionLevel.Write);
              }
              return false;
        }

        public override void Execute(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();

            // A single selected article is named in the prompt by its NumberAndName; two or more
            // show only the count, for example 3.
            var confirmMessage = selection.Count == 1
                ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ARTICLE"), selection.First().NumberAndName)
                : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ARTICLES"), selection.Count);

            // Declining the confirmation returns before anything is deleted.
            if(!new Frontend.WPF.Dialogs.WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(confirmMessage))
            {
                return;
            }
            this.ErrorHandledDelete<Article>(sqlExecuter);
        }

        #endregion
        /// <summary>
        /// Static rules checked against the project's current user rather than the selection; here
        /// there is one rule requiring at least write equipment permission.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            var checks = new List<IStaticPermissionCheck>()
            {
                new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
            return checks;
        }
    }
}
