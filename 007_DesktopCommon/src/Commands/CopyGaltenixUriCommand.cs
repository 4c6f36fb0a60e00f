/*
 * Copies a URI for the single selected item of type T to the clipboard and shows a success toast.
 * The constructor registers refreshes of the can-execute state on selection, item and focus
 * changes. CanExecuteCore builds the URI through the composer and caches it in lastUri.
 * ExecuteCore copies that cached value, so it relies on CanExecuteCore having run for the current
 * selection. The command asks for no minimum permissions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Frontend.Infrastructure.Notification;
using Language = Languages.Language;

namespace Desktop.Common.Commands
{
    public class CopyGaltenixUriCommand<T> : DesktopCommand where T : class
    {
        private readonly Mediator scope;
        private readonly IUriComposer uriComposer;

        /// <summary>
        /// Set as a side effect of CanExecuteCore and read by ExecuteCore; it holds the URI of the
        /// item selected at the last evaluation.
        /// </summary>
        private string lastUri;

        public CopyGaltenixUriCommand(Mediator scope, IUriComposer uriComposer)
            : base(scope)
        {
            this.scope = scope;
            this.uriComposer = uriComposer;

            this.RefreshCanExecuteWhenSelectionChange<T>();
            this.RefreshCanExecuteWhenItemChange<T>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_COPY_GALTENIX_URL"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = GetSelection();

            // Zero or several selected items disable the command, so a URI is only built for a
            // single selection.
            if (selection.Count != 1)
            {
                return false;
            }

            lastUri = uriComposer.BuildUriFromRunningApplicationForType(selection.FirstOrDefault());

            // A null, empty or whitespace URI from the composer also disables the command.
            return !string.IsNullOrWhiteSpace(lastUri);
        }

        /// <summary>
        /// Virtual so a subclass can take the selection from somewhere other than the mediator's
        /// scope for T.
        /// </summary>
        protected virtual IReadOnlyCollection<T> GetSelection()
        {
            return scope.For<T>().Selection.Get();
        }

        protected override void ExecuteCore(object parameter)
        {
            Clipboard.SetText(lastUri);
            ShowNotification();
        }

        protected virtual void ShowNotification()
        {
            ToastNotifier.GlobalNotifier.NotifySuccess(Language.GetLang("LANG_LINK_COPIED"));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
