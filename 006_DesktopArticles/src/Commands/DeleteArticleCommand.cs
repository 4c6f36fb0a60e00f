using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Languages;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Deletes the selected items after the user confirms (the item list's context menu and its
    /// Delete key). Every selected item must be saved and the user's right on it at least Write.
    /// </summary>
    public class DeleteArticleCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteArticleCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.sqlExecuter = sqlExecuter;
            RefreshCanExecuteWhenSelectionChange<Article>();
        }

        public override string Title => Language.GetLang("LANG_DELETE_ARTICLE");

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();
            return selection.Any() && selection.All(a => a != null && !a.IsNew && a.UserPermission <= PermissionLevel.Write);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new IStaticPermissionCheck[] { new HasAtLeastWriteEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();

            // One item is named in the prompt; several are counted.
            var confirmMessage = selection.Count == 1
                ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ARTICLE"), selection.First().NumberAndName)
                : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ARTICLES"), selection.Count);

            if (!new WpfUtilWrapper().ConfirmDelete(confirmMessage))
                return;

            this.ErrorHandledDelete<Article>(sqlExecuter);
        }
    }
}
