/*
 * Base for toolbar view models: it keeps the mediator scope, using Mediator.Instance when the
 * scope passed in is null. Subclasses implement OnLoaded, and ShowViewFor shows a view type only
 * when it is not already visible.
 */
using System;
using Desktop.Common.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Toolbar
{
    public abstract class ToolbarViewModel<T> : ViewModelBase<T>, IToolbar where T : IView 
    {
        protected ToolbarViewModel(Mediator scope, T view) : base(view)
        {
            Scope = scope ?? Mediator.Instance;
        }

        public Mediator Scope { get; private set; }

        public abstract void OnLoaded();

        protected void ShowViewFor(Type type)
        {
            if (!Scope.Views.IsVisible(type))
            {
                Scope.Views.Show(type);
            }
        }
    }
}
