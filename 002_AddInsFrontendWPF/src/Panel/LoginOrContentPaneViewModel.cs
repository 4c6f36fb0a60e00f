using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.ViewModel;
using Languages;

namespace AddIns.Frontend.WPF.Panel
{
    /// <summary>
    /// The host's dockable pane: a log-in button while no user is logged in, else the content the
    /// selection-based content provider gives for the current external selection (linked items'
    /// properties, the link offer for a linkable element, or the invalid-selection note). The
    /// content is built again when the selection changes, the host asks for it (RefreshWhen) or the
    /// user logs in or out.
    /// </summary>
    public class LoginOrContentPaneViewModel : PropertyChangedImpl
    {
        private readonly ILoginProvider loginProvider;
        private readonly Mediator scope;
        private readonly ISelectionBasedContentProvider contentProvider;
        private readonly IExternalSelectionProvider selectionProvider;
        private IViewModelFirstViewModelBase content;

        public LoginOrContentPaneViewModel(ILoginProvider loginProvider, Mediator scope, ISelectionBasedContentProvider contentProvider, IExternalSelectionProvider selectionProvider)
        {
            this.loginProvider = loginProvider;
            this.scope = scope;
            this.contentProvider = contentProvider;
            this.selectionProvider = selectionProvider;
            LoginCommand = new DelegateCommand(() => this.loginProvider.Login());

            loginProvider.LoginChanged += (sender, args) => Refresh();
            scope.For<ExternalSelection>().Selection.Changed.After += selection => Refresh();
            selectionProvider.RefreshWhen += (sender, args) => Refresh();
            Refresh();
        }

        public bool IsLoggedIn => loginProvider.IsLoggedIn;

        public string LoginLabel => Language.GetLang("LANG_LOGIN");

        public DelegateCommand LoginCommand { get; }

        /// <summary>
        /// The shown content's view model; null while logged out.
        /// </summary>
        public IViewModelFirstViewModelBase Content
        {
            get => content;
            private set
            {
                content?.Unload();
                content = value;
                content?.Load();
                Notify();
                Notify(nameof(ContentView));
            }
        }

        public object ContentView => content?.View;

        public void Refresh()
        {
            Notify(nameof(IsLoggedIn));
            Content = loginProvider.IsLoggedIn ? GetContent(scope.For<ExternalSelection>().Selection.Get()) : null;
        }

        private IViewModelFirstViewModelBase GetContent(IList<ExternalSelection> selection)
        {
            if (selection.Any() && selection.All(item => item.IsLinked))
                return contentProvider.GetLinkedSelectionContent(selection.ToList().AsReadOnly());
            return selectionProvider.GetHasValidSelection() ? contentProvider.GetCanBeLinkedContent() : contentProvider.GetInvalidSelectionContent();
        }
    }
}
