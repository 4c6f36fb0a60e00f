/*
 * Deletes one article level, the first one in the scope's level selection, after a confirmation
 * dialog. The delete runs through the scope's Delete pipeline for ArticleLevel. Its callback
 * removes the level with a DbItemPersister and fires the Delete notification only if that
 * succeeds. Unlike the article commands, permissions come from the injected IUserPermission rather
 * than from the project's current user.
 */
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.View;
using Domain;
using Frontend.WPF.Dialogs;
using System;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Infrastructure.ORM.Persistence;
using SYVARO.Commands;
using System.Collections.Generic;
using StaticRules = Desktop.Common.Commands.StaticRules;
using ArticleLevel = Domain.ArticleLevel;

namespace SYVARO.Articles.Commands
{
    public class DeleteArticleLevelCommand : MidafenCommand
    {
        #region Member

        /// <summary>
        /// Rights source used by CanExecute and by the static minimum-permission rule.
        /// </summary>
        private readonly IUserPermission userPermission;

        #endregion

        #region Constructor

        public DeleteArticleLevelCommand(Mediator scope, IUserPermission userPermission)
            : base(scope)
        {
            this.userPermission = userPermission;
        }
        #endregion

        #region Properties

        public override string Title { get { return Language.GetLang("LANG_DELETE"); } }

        #endregion

        #region Public

        public override bool CanExecute(object parameter)
        {
            // Only the first selected level is considered; any further selected levels are
            // ignored.
            var level = Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
             
            if(level == null || level.IsNew)
            {
                return false;
            }
            // Once a saved level is selected, the command is enabled only when the rights value is
            // numerically at most PermissionLevel.Read.
            return userPermission.EquipmentRights <= (int)PermissionLevel.Read;
        }

        public override void Execute(object parameter)
        {
            // Uses First, so a level must be selected, which CanExecute checks.
            var level = Scope.For<ArticleLevel>().Selection.Get().First();


            var confirmMessage = String.Format(Language.GetLang("LANG_CONFIRM_DELETE_ARTICLE_LEVEL"), level.NumberAndName);
            if(!new Frontend.WPF.Dialogs.WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(confirmMessage))
            {
                return;
            }

            Scope.For<ArticleLevel>().Delete.Execute(new[] { level }, c =>
            {
                // If the persister fails, returning false skips the Fire below, so listeners hear
                // of the delete only after the persister has reported success.
                var persister = new DbItemPersister<ArticleLevel>(null);
                if (!persister.Delete(level))
                {
                    return false;
                }

                Scope.For<ArticleLevel>().Delete.Fire(new[] {level});
                return true;
            });
        }
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            var checks = new List<IStaticPermissionCheck>()
            {
                new StaticRules.HasAtLeastWriteEquipmentPermission(userPermission)
            };
            return checks;
        }
        #endregion
    }
}
