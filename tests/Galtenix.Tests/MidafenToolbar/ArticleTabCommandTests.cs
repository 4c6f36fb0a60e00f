using Domain;
using Galtenix.Tests.Domain;
using SYVARO.Articles.Commands;
using Xunit;

namespace Galtenix.Tests.MidafenToolbar
{
    public class ArticleTabCommandTests
    {
        // In the Midafen window: the article tab's "become parent" button (062's own command on
        // the window's scope, as ArticlePerspectiveToolbarConfiguration builds it) is offered only
        // when every selected item has a parent and may be written.
        [Fact]
        public void Become_parent_is_offered_only_for_writable_child_items()
        {
            using (new DomainServiceKernel())
            {
                var scope = new global::Desktop.Common.Notification.Mediator();
                var command = new RemoveFromParentCommand(scope);
                var set = new Article { Id = 5, Name = "Desk set", UserPermission = PermissionLevel.Write };
                var desk = new Article { Id = 6, Name = "Desk", Parent = set, UserPermission = PermissionLevel.Write };
                var lamp = new Article { Id = 7, Name = "Lamp", Parent = set, UserPermission = PermissionLevel.Read };

                Assert.False(command.CanExecute(null));
                scope.For<Article>().Selection.Set(new[] { desk, set });
                Assert.False(command.CanExecute(null));
                scope.For<Article>().Selection.Set(new[] { desk, lamp });
                Assert.False(command.CanExecute(null));

                scope.For<Article>().Selection.Set(new[] { desk });
                Assert.True(command.CanExecute(null));
            }
        }
    }
}
