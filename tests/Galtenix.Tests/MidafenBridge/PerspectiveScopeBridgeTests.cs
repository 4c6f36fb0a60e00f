using Domain;
using Galtenix.Tests.Domain;
using SYVARO.Articles.Commands;
using SYVARO.Toolbar.ViewModels.Perspectives;
using Xunit;

namespace Galtenix.Tests.MidafenBridge
{
    public class PerspectiveScopeBridgeTests
    {
        // D9 in the Midafen window: the window's panes select on the mediator of the toolbar's
        // perspective, 062's own "become parent" button reads the window's scope. What the panes of
        // the perspective the window shows select and focus reaches the button; after a switch of
        // perspective, what the panes of the previous one do no longer does, and coming back
        // brings that perspective's selection and focus back.
        [Fact]
        public void Window_scope_follows_the_selection_of_the_shown_perspective_only()
        {
            using (new DomainServiceKernel())
            {
                var scope = new global::Desktop.Common.Notification.Mediator();
                var articles = new global::Frontend.Infrastructure.Notification.Mediator("Articles");
                var systems = new global::Frontend.Infrastructure.Notification.Mediator("Systems");
                var bridge = new PerspectiveScopeBridge(scope);
                var command = new RemoveFromParentCommand(scope);
                var set = new Article { Id = 5, Name = "Desk set", UserPermission = PermissionLevel.Write };
                var desk = new Article { Id = 6, Name = "Desk", Parent = set, UserPermission = PermissionLevel.Write };

                bridge.Connect(articles);
                articles.For<Article>().Selection.Set(desk);
                articles.Focus.Set(typeof(Article), (object)this);
                Assert.True(command.CanExecute(null));
                Assert.Equal(typeof(Article), scope.Focus.GetFocusedEntityType());

                bridge.Connect(systems);
                Assert.False(command.CanExecute(null));
                articles.For<Article>().Selection.Clear();
                articles.For<Article>().Selection.Set(desk);
                Assert.False(command.CanExecute(null));

                systems.For<Article>().Selection.Set(desk);
                Assert.True(command.CanExecute(null));

                systems.For<Article>().Selection.Clear();
                bridge.Connect(articles);
                Assert.True(command.CanExecute(null));
                Assert.Equal(typeof(Article), scope.Focus.GetFocusedEntityType());
            }
        }
    }
}
