/*
 * Lets the user pick one target article, then passes the selected articles and that target to an
 * occurrence transfer service. A global refresh event is then published so occurrence views
 * reload. CanExecute needs a non-empty selection of saved, non-null articles with permission at
 * most Limited. The minimum permission check requires write equipment permission for the current
 * user.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Article = Domain.Article;
using Messenger = Frontend.Infrastructure.Notification.Messenger;

namespace SYVARO.Articles.Commands
{
    public class TransferOccurrencesCommand : MidafenCommand
    {
        private readonly ITransferOccurrenceService transferOccurrenceService;

        public TransferOccurrencesCommand(Mediator scope, ITransferOccurrenceService transferOccurrenceService) : base(scope)
        {
            this.transferOccurrenceService = transferOccurrenceService;
        }

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_COMBINE_ARTICLES");
            }
        }

        public override bool CanExecute(object parameter)
        {
            var articles = this.Scope.For<Article>().Selection.Get();
            if (articles.Any())
            {
                // Every selected article must already be saved, and must have a permission value
                // no higher than Limited.
                return articles.All(x => x != null && x.IsNew == false && x.UserPermission <= PermissionLevel.Limited);
            }
            return false;
        }

        public override void Execute(object parameter)
        {
            // The picker is resolved from the DI container on each run, and the transfer happens
            // only in its callback.
            Frontend.Infrastructure.DI.Container.Instance.Get<ICommonArticleDialogs>().SelectSingleArticleWithLimitedPermission(DoTransferOccurrences);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
        }

        private void DoTransferOccurrences(Article article)
        {
            // The selection is read when the callback fires, not when Execute started, and is
            // copied to a list.
            transferOccurrenceService.TransferOccurrence(this.Scope.For<Article>().Selection.Get().ToList(), article);
            // Published only after the service call returns.
            Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
        }
    }
}
