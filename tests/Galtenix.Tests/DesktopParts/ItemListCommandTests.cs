using System.Linq;
using Desktop.Articles.Commands;
using Domain;
using Galtenix.Tests.Domain;
using Infrastructure.Data;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    public class ItemListCommandTests
    {
        // "new occurrence" in the item list is offered only for saved items the user may at least
        // partly edit. (Running it shows the occurrence list pane, a WPF type Mono can't load, so the
        // roomless occurrences it saves are not checked here.)
        [Fact]
        public void New_occurrence_is_offered_only_for_saved_items_the_user_may_edit()
        {
            using (var kernel = new DomainServiceKernel())
            {
                var level = kernel.Save(new ArticleLevel { Number = "1", Name = "Furniture" });
                var chair = kernel.Save(new Article { Name = "Chair", Level = level });
                var desk = kernel.Save(new Article { Name = "Desk", Level = level });
                // The user's right on each item, as the item's responsibility gives it.
                chair.UserPermission = desk.UserPermission = PermissionLevel.Write;
                var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                    new UserDataReader(kernel.Get<ISqlExecuter>()), null);
                var scope = new global::Frontend.Infrastructure.Notification.Mediator("items");
                var command = new CreateOccurrenceCommand(scope, kernel.Get<IProject>(), user, null, null, null);

                scope.For<Article>().Selection.Set(new[] { chair, new Article { Name = "Unsaved", Level = level, UserPermission = PermissionLevel.Write } });
                Assert.False(command.CanExecute(null));
                scope.For<Article>().Selection.Set(new[] { chair, new Article { Id = 99, Name = "Read only", UserPermission = PermissionLevel.Read } });
                Assert.False(command.CanExecute(null));

                scope.For<Article>().Selection.Set(new[] { chair, desk });
                Assert.True(command.CanExecute(null));
            }
        }

        // "delete item" is offered only for saved items the user may write, not only read.
        [Fact]
        public void Delete_item_is_offered_only_for_items_the_user_may_write()
        {
            using (var kernel = new DomainServiceKernel())
            {
                var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                    new UserDataReader(kernel.Get<ISqlExecuter>()), null);
                var scope = new global::Frontend.Infrastructure.Notification.Mediator("items");
                var command = new DeleteArticleCommand(scope, user, kernel.Get<ISqlExecuter>());
                var chair = new Article { Name = "Chair", IsNew = false, UserPermission = PermissionLevel.Write };

                scope.For<Article>().Selection.Set(new[] { chair, new Article { Name = "Read only", IsNew = false, UserPermission = PermissionLevel.Read } });
                Assert.False(command.CanExecute(null));
                scope.For<Article>().Selection.Set(new[] { chair });
                Assert.True(command.CanExecute(null));
            }
        }
    }
}
