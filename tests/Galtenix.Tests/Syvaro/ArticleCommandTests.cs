/*
 * Drives the transfer command with a real domain kernel and database. Three saved items get one
 * occurrence each. The selection's permissions are set so that CanExecute fails and then passes,
 * and the item dialog is bound to answer at once. The global DI container is swapped in only for
 * Execute and restored in finally. Occurrence counts are then checked with SQL.
 */
using System;
using Desktop.Common.CommonDialogs;
using Domain;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Infrastructure;
using Domain.Services;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Ninject;
using SYVARO.Articles.Commands;
using Xunit;

namespace Galtenix.Tests.Syvaro
{
    // Items and their occurrences, the Midafen window's item toolbar: "combine items"
    // asks for one item through the desktop's item dialog (the container's ICommonArticleDialogs,
    // here one that answers at once) and moves the occurrences of the selected items to it; it is
    // offered only for saved items the user may change at least in a limited way.
    [Collection(ConfigureCollection.Name)]
    public sealed class ArticleCommandTests
    {
        [Fact]
        public void Combine_items_moves_the_selected_items_occurrences_to_the_chosen_item()
        {
            using (var domain = new DomainServiceKernel())
            {
                var desk = domain.Save(new Article { Name = "Desk" });
                var table = domain.Save(new Article { Name = "Table" });
                var lamp = domain.Save(new Article { Name = "Lamp" });
                // One occurrence per item, so after combining, desk should hold three.
                domain.Run($"INSERT INTO occurrence (room_id, article_id, quantity) VALUES (1, {table.Id}, 2), (2, {lamp.Id}, 1), (3, {desk.Id}, 1)");
                var scope = new global::Desktop.Common.Notification.Mediator();
                var command = new TransferOccurrencesCommand(scope, domain.Get<ITransferOccurrenceService>());
                table.UserPermission = PermissionLevel.Limited;
                lamp.UserPermission = PermissionLevel.Read;
                scope.For<Article>().Selection.Set(new[] { table, lamp });
                // A single selected item with only Read permission blocks the command, even though
                // table has Limited.
                Assert.False(command.CanExecute(null));
                lamp.UserPermission = PermissionLevel.Write;
                Assert.True(command.CanExecute(null));
                // The command reaches this dialog only through the global container installed
                // below.
                domain.Kernel.Bind<ICommonArticleDialogs>().ToConstant(new ChoosesItem(desk));

                // The container is process-wide, so the previous one is restored even if Execute
                // throws, keeping other tests in the collection unaffected.
                var previous = global::Infrastructure.DI.Container.Instance;
                try
                {
                    global::Infrastructure.DI.Container.InitContainer(global::Infrastructure.Framework.Ninject.ContainerFactory.Create(domain.Kernel));
                    command.Execute(null);
                }
                finally
                {
                    global::Infrastructure.DI.Container.InitContainer(previous);
                }

                // Three is desk's own occurrence plus the ones moved from table and lamp.
                Assert.Equal(3L, domain.Scalar($"SELECT count(*) FROM occurrence WHERE article_id = {desk.Id}"));
                Assert.Equal(0L, domain.Scalar($"SELECT count(*) FROM occurrence WHERE article_id IN ({table.Id}, {lamp.Id})"));
            }
        }

        private sealed class ChoosesItem : ICommonArticleDialogs
        {
            private readonly Article chosen;

            public ChoosesItem(Article chosen) => this.chosen = chosen;

            /// <summary>
            /// Calls the callback at once with the preset item and ignores the filter.
            /// </summary>
            public void SelectSingleArticleWithLimitedPermission(Action<Article> callback, Maybe<DbFilter> additionalFilter) => callback(chosen);

            /// <summary>
            /// The other dialogs throw, so any unexpected use by the command fails the test.
            /// </summary>
            public void SelectArticles(SelectArticlesOptions config) => throw new NotSupportedException();

            public void SelectProducts(SelectProductsOptions config) => throw new NotSupportedException();
        }
    }
}
