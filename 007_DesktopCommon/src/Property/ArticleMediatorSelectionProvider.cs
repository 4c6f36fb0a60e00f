/*
 * Supplies the property pane with the selected articles, mapping each selected sub-article to its
 * Sub article whenever SubArticle is the focused entity type.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;

namespace Desktop.Common.Property
{
    public class ArticleMediatorSelectionProvider : MediatorSelectionProvider<Article>
    {
        public ArticleMediatorSelectionProvider(Mediator scope) : base(scope) {}

        public override IEnumerable<Article> GetSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() == typeof(SubArticle))
                return Scope.For<SubArticle>().Selection.Get().Select(sa => sa.Sub);
            return Scope.For<Article>().Selection.Get();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Focus is checked once, when events are subscribed, so a later focus change does not
            // rewire them; the base Article relays stay active alongside these sub-article ones.
            if (Scope.Focus.GetFocusedEntityType() == typeof (SubArticle))
            {
                Scope.For<SubArticle>().Selection.Changed.Before +=
                    (list, oi) => BeforeSelectionChange.Fire(list.Select(sa => sa.Sub).AsList(), oi);
                Scope.For<SubArticle>().Selection.Changed.After +=
                    list => AfterSelectionChanged.Fire(list.Select(sa => sa.Sub).AsList());
            }
        }
    }
}
