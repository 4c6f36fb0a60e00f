/*
 * Implements the add sub item action for exactly one saved item the user may edit. A picker dialog
 * returns the chosen sub. A new SubArticle record links that sub to the parent; the record is
 * saved through the sub-item Add action and selected on success.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Articles.ViewModels;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.CommonDialogs;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Adds a sub item to the one selected item: the user picks the sub (items the user may at
    /// least partly edit), which joins with quantity 1, calculated, and is selected in the sub list.
    /// </summary>
    public class CreateSubCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ICommonArticleDialogs articleDialogs;
        private readonly ISqlExecuter sqlExecuter;

        public CreateSubCommand(Mediator scope, IUserPermission userPermission, ICommonArticleDialogs articleDialogs, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.articleDialogs = articleDialogs;
            this.sqlExecuter = sqlExecuter;
            RefreshCanExecuteWhenSelectionChange<Article>();
        }

        public override string Title => Language.GetLang("LANG_SUB_ARTICLE_CREATED");

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();
            // Same rule as the child command: one saved item with ReadWrite or stronger rights.
            return selection.Count == 1 && !selection.First().IsNew && selection.First().UserPermission <= PermissionLevel.ReadWrite;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new IStaticPermissionCheck[] { new HasAtLeastWriteEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // The parent is captured before the dialog opens, so the callback keeps using it even
            // if the selection changes in the meantime.
            var parent = Scope.For<Article>().Selection.Get().First();
            articleDialogs.SelectSingleArticleWithLimitedPermission(sub => CreateSub(parent, sub));
        }

        private void CreateSub(Article parent, Article sub)
        {
            // A new link with quantity 1 and CalculateQuantity switched on; nothing is saved until
            // the Add below runs.
            var editSub = new SubArticle { Parent = parent, Sub = sub, Quantity = 1, CalculateQuantity = true };

            // Focus moves to the sub list before the new link is added and selected.
            Scope.Focus.Set<ArticleSubsListViewModel>();
            var persister = new DbItemPersisterBase<SubArticle>(DbItemMapperManager.GetInstance<SubArticle>(), sqlExecuter);
            if (Scope.For<SubArticle>().Add.Execute(new[] { editSub }, s => persister.Save(s)))
            {
                // Only a successful save selects the new link; otherwise the sub selection is left
                // unchanged.
                Scope.For<SubArticle>().Selection.Set(editSub);
            }
        }
    }
}
