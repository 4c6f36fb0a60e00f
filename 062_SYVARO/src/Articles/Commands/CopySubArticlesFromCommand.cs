/*
 * Copies the sub-articles of one article, chosen in a dialog, onto every article that is currently
 * selected. Execute opens a legacy single-article picker and hands it CopySubItems as the
 * callback. The callback reads the selection again at that moment and asks the injected ICopySubs
 * service to copy once per target. It then fires an Edit notification for each target so that the
 * views reload it.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;
using PermissionSet = Domain.PermissionLevel;

namespace SYVARO.Articles.Commands
{
    public class CopySubArticlesFromCommand : MidafenCommand
    {
        /// <summary>
        /// Does the actual copying; this command only picks the source and the targets.
        /// </summary>
        private readonly ICopySubs copySubsService;

        public CopySubArticlesFromCommand(Desktop.Common.Notification.Mediator scope, ICopySubs copySubsService)
            : base(scope)
        {
            this.copySubsService = copySubsService;
        }

        public override string Title => Language.GetLang("LANG_COPY_FROM");

        public override bool CanExecute(object parameter)
        {
            var selectedArticle = this.Scope.For<Article>().Selection.Get();
            // The Empty() check is needed because All returns true on an empty sequence. Without
            // it, a command with nothing selected would report itself as executable.
            return (!selectedArticle.Empty()) && selectedArticle.All(a => a.UserPermission <= PermissionSet.ReadWrite);
        }

        public override void Execute(object parameter)
        {
            // Execute returns right away; the copy happens only if the picker invokes CopySubItems
            // with a chosen source article.
            Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.ILegacyDialog>().SelectSingleArticleWithSubArticles(this.CopySubItems);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
        }

        private void CopySubItems(Article sourceItem)
        {
            // The selection is read when the callback runs, not when Execute started, so any
            // change made while the dialog was open is honoured.
            var selection = this.Scope.For<Article>().Selection.Get();
            // Each target gets one CopySubs call, and all calls use the same source.
            selection.ForEach(a => this.copySubsService.CopySubs(sourceItem, a));

            // refresh ui
            selection.ForEach(a => this.Scope.For<Article>().Edit.Fire(new[] { a }));
        }
    }
}
