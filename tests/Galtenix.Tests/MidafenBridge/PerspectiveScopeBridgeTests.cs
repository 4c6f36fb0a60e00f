using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Infrastructure;
using SYVARO.Articles.Commands;
using SYVARO.Firms.Commands;
using Desktop.Common.Firms.Services;
using SYVARO.Toolbar.ViewModels.Perspectives;
using Xunit;

namespace Galtenix.Tests.MidafenBridge
{
    [Collection(ConfigureCollection.Name)]
    public class PerspectiveScopeBridgeTests
    {
        // In the Midafen window: the window's panes select on the mediator of the toolbar's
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

        // In the Midafen window: 062's "new firm" button stores the firm the dialog gives and
        // puts it (added, focused, selected) on the window's scope; the firm list pane listens on
        // the perspective's mediator and gets the added firm, its selection - once: the bridge
        // does not hand the selection back and forth - and the focus.
        [Fact]
        public void A_firm_made_by_the_window_toolbar_reaches_the_perspective_panes()
        {
            using (var domain = new DomainServiceKernel())
            {
                var scope = new global::Desktop.Common.Notification.Mediator();
                var firms = new global::Frontend.Infrastructure.Notification.Mediator("Company");
                var bridge = new PerspectiveScopeBridge(scope);
                var pane = new FirmPane(firms);
                bridge.Connect(firms);
                var command = new CreateFirmCommand(scope, new CreatesFirm());
                var previousMappings = global::Desktop.Common.Notification.Mediator.ViewModelMappings;
                var previous = global::Infrastructure.DI.Container.Instance;
                try
                {
                    global::Desktop.Common.Notification.Mediator.ViewModelMappings = global::Desktop.Common.ViewModels.ViewModelMapper.ViewModelMappings.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                    global::Infrastructure.DI.Container.InitContainer(global::Infrastructure.Framework.Ninject.ContainerFactory.Create(domain.Kernel));
                    command.Execute(null);
                }
                finally
                {
                    global::Infrastructure.DI.Container.InitContainer(previous);
                    global::Desktop.Common.Notification.Mediator.ViewModelMappings = previousMappings;
                }

                var firm = Assert.Single(pane.Added);
                Assert.Equal(1L, domain.Scalar($"SELECT count(*) FROM supplier WHERE supplier_id = {firm.Id}"));
                Assert.Equal(new[] { firm }, firms.For<Firm>().Selection.Get());
                Assert.Equal(1, pane.SelectionChanges);
                Assert.Equal(typeof(Firm), firms.Focus.GetFocusedEntityType());
                GC.KeepAlive(pane);
                GC.KeepAlive(bridge);
            }
        }

        // The no-loop rule: what a pane selects on its perspective reaches the window's scope once
        // and does not come back to the panes as a second change.
        [Fact]
        public void A_pane_selection_is_not_handed_back_to_the_panes()
        {
            var scope = new global::Desktop.Common.Notification.Mediator();
            var firms = new global::Frontend.Infrastructure.Notification.Mediator("Company");
            var bridge = new PerspectiveScopeBridge(scope);
            var pane = new FirmPane(firms);
            bridge.Connect(firms);
            var acme = new Firm { Name = "Acme" };

            firms.For<Firm>().Selection.Set(acme);

            Assert.Equal(1, pane.SelectionChanges);
            Assert.Equal(new[] { acme }, scope.For<Firm>().Selection.Get());
            GC.KeepAlive(pane);
            GC.KeepAlive(bridge);
        }

        private sealed class CreatesFirm : ICreateFirmDialogService
        {
            public bool InitiateCreating(out Firm created)
            {
                created = new Firm { Name = "Acme" };
                return true;
            }
        }

        // What the firm list listens to on its perspective's mediator.
        private sealed class FirmPane
        {
            public FirmPane(global::Frontend.Infrastructure.Notification.Mediator perspective)
            {
                perspective.For<Firm>().Add.After += OnAdded;
                perspective.For<Firm>().Selection.Changed.After += OnSelected;
            }

            public List<Firm> Added { get; } = new List<Firm>();

            public int SelectionChanges { get; private set; }

            private void OnAdded(IList<Firm> firms) => Added.AddRange(firms);

            private void OnSelected(IList<Firm> firms) => SelectionChanges++;
        }
    }
}
