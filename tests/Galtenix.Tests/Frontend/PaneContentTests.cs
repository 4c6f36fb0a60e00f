using System;
using System.Collections.Generic;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The CAD add-ins' property pane: LoginOrContentPaneView's view model shows the log-in
    // while nobody is logged in, then the content for the host's external selection: the linked items'
    // properties when every selected element is linked, the link offer for an unlinked element, the
    // invalid-selection note when nothing is selected.
    public class PaneContentTests
    {
        private sealed class LoginProvider : ILoginProvider
        {
            public event EventHandler<LoggedInChangedEventArgs> LoginChanged;
            public bool IsLoggedIn { get; private set; }

            public bool Login(bool modeless = true)
            {
                IsLoggedIn = true;
                LoginChanged?.Invoke(this, new LoggedInChangedEventArgs(true));
                return true;
            }

            public bool EnsureLoggedIn() => IsLoggedIn || Login();
        }

        private sealed class Content : IViewModelFirstViewModelBase
        {
            public Content(string name) { Name = name; }
            public string Name { get; }
            public IView View => null;
            public int Loads { get; private set; }
            public void Load() => Loads++;
            public void Unload() { }
            public bool DialogResult { get; set; }
            public Action OnInit => null;
            public bool CanClose() => true;
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public event Action RequestCloseAction { add { } remove { } }
            public event EventHandler RequestCloseEventHandler { add { } remove { } }
        }

        private sealed class ContentProvider : ISelectionBasedContentProvider
        {
            public readonly Content Linkable = new Content("link offer"), Invalid = new Content("invalid"), Linked = new Content("linked");
            public IReadOnlyCollection<ExternalSelection> LinkedItems;
            public IViewModelFirstViewModelBase GetCanBeLinkedContent() => Linkable;
            public IViewModelFirstViewModelBase GetInvalidSelectionContent() => Invalid;

            public IViewModelFirstViewModelBase GetLinkedSelectionContent(IReadOnlyCollection<ExternalSelection> linkedItems)
            {
                LinkedItems = linkedItems;
                return Linked;
            }
        }

        // As the add-ins' selection providers: a selection is valid when anything is selected.
        private sealed class SelectionProvider : IExternalSelectionProvider
        {
            private readonly Mediator scope;
            public SelectionProvider(Mediator scope) { this.scope = scope; }
            public event EventHandler RefreshWhen { add { } remove { } }
            public bool GetHasValidSelection() => scope.For<ExternalSelection>().Selection.Get().Count > 0;
            public bool GetNeedConfigurationToBeLinkedStatus() => false;
        }

        private static AcZoneItem Zone(string guid) => new AcZoneItem(new ACElementInfo { Guid = guid, Name = "Kitchen" }, () => null, () => null);

        [Fact]
        public void The_pane_shows_log_in_then_the_content_for_the_selection()
        {
            var scope = new Mediator("pane test");
            var login = new LoginProvider();
            var contents = new ContentProvider();
            var factory = new ExternalSelectionFactory();
            var pane = new LoginOrContentPaneViewModel(login, scope, contents, new SelectionProvider(scope));

            Assert.False(pane.IsLoggedIn);
            Assert.Null(pane.Content);

            pane.LoginCommand.Execute(null);
            Assert.True(pane.IsLoggedIn);
            Assert.Same(contents.Invalid, pane.Content);

            // An element only in the model (no database item) is offered for linking.
            var unlinked = factory.Create(Zone("z-1"));
            Assert.False(unlinked.IsLinked);
            scope.For<ExternalSelection>().Selection.Set(unlinked);
            Assert.Same(contents.Linkable, pane.Content);

            // A zone linked to a room shows the linked content, handed the selection.
            var linked = factory.Create(LinkedItemBase.Create<IExternalItem, IParametricItem>(Zone("z-2"), new Room()));
            Assert.True(linked.IsLinked);
            scope.For<ExternalSelection>().Selection.Set(linked);
            Assert.Same(contents.Linked, pane.Content);
            Assert.Equal(new[] { linked }, contents.LinkedItems);

            // A mixed selection is not all linked: the link offer again.
            scope.For<ExternalSelection>().Selection.Set(new List<ExternalSelection> { linked, unlinked });
            Assert.Same(contents.Linkable, pane.Content);
        }
    }
}
