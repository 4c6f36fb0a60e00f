/*
 * Base for commands that work with a web address built from the single selected item of type T.
 * CanExecuteCore allows execution only when exactly one item is selected and its composed URI is
 * not blank. As a side effect it stores that URI in LastUri. The command re-evaluates on
 * selection, edit, delete and focus changes, and requires no static permissions.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Commands
{
    public abstract class UriCommandBase<T> : DesktopCommand
        where T : DbParametricItem
    {
        /// <summary>
        /// Passed to the URI composer on each build; empty unless a derived command sets it.
        /// </summary>
        protected string UriPostfix { get; set; }
        protected string LastUri { get; private set; }

        private readonly Mediator scope;

        private readonly IWebUriComposer uriComposer;
        private readonly IProject project;

        protected UriCommandBase(Mediator scope, IProject project, IWebUriComposer uriComposer)
            : base(scope)
        {
            this.scope = scope;
            this.uriComposer = uriComposer;
            UriPostfix = string.Empty;

            this.RefreshCanExecuteWhenSelectionChange<T>();
            this.RefreshCanExecuteWhenItemChange<T>();
            RefreshCanExecuteWhenFocusChange();
            this.project = project;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = GetSelection();
            // With zero or several selected items, LastUri keeps its previous value.
            if (selection.Count != 1)
            {
                return false;
            }

            LastUri = this.uriComposer.BuildWebUriFromSelection(this.project, selection.FirstOrDefault(), UriPostfix);
            return !string.IsNullOrWhiteSpace(LastUri);
        }

        /// <summary>
        /// Derived commands can override this to take the item from elsewhere; the single-item
        /// count check still applies.
        /// </summary>
        protected virtual IReadOnlyCollection<T> GetSelection()
        {
            return this.scope.For<T>().Selection.Get();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
