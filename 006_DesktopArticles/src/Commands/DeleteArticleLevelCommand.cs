using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Deletes the selected article level after the user confirms (the tree's context menu,
    /// through DeleteArticleLevelWithDynamicTitle).
    /// </summary>
    public class DeleteArticleLevelCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IDbItemMapper<ArticleLevel> dbItemMapper;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteArticleLevelCommand(Mediator scope, IUserPermission userPermission, IDbItemMapper<ArticleLevel> dbItemMapper, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.dbItemMapper = dbItemMapper;
            this.sqlExecuter = sqlExecuter;
            RefreshCanExecuteWhenSelectionChange<ArticleLevel>();
        }

        public override string Title => Language.GetLang("LANG_DELETE");

        protected override bool CanExecuteCore(object parameter)
        {
            // Only the first selected level counts; an unsaved level has nothing to delete.
            var level = Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
            return level != null && !level.IsNew && !level.IsReadOnly(userPermission);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new IStaticPermissionCheck[] { new HasAtLeastWriteEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            var level = Scope.For<ArticleLevel>().Selection.Get().First();

            if (!new WpfUtilWrapper().ConfirmDelete(string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ARTICLE_LEVEL"), level.NumberAndName)))
                return;

            // The delete pipeline fires the delete event only when the row was removed.
            Scope.For<ArticleLevel>().Delete.Execute(new[] { level }, l => new DbItemPersisterBase<ArticleLevel>(dbItemMapper, sqlExecuter).Delete(l));
        }
    }
}
