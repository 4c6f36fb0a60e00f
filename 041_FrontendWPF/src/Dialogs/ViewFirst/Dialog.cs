/*
 * Base for view-first dialogs declared as Freezable objects. Show runs the subclass's OnShow and
 * then executes ClosedCommand if it is set and can execute. CreateInstanceCore, which WPF calls
 * when cloning the freezable, builds the concrete type through its public parameterless
 * constructor when one exists. Otherwise it resolves the type from the Ninject container so
 * constructor dependencies are injected.
 */
namespace Frontend.WPF.Dialogs.ViewFirst
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using Frontend.Infrastructure;
    using Frontend.WPF.Framework.Values;
    using Ninject;
    using DI = Frontend.Infrastructure.DI;

    public abstract class Dialog : Freezable, IDialog
    {
        public static readonly DependencyProperty<Dialog, ICommand> ClosedCommandProperty
            = DependencyProperty<Dialog, ICommand>.Register(b => b.ClosedCommand);

        public abstract void OnShow();

        public ICommand ClosedCommand
        {
            get { return ClosedCommandProperty.GetValue(this); }
            set { ClosedCommandProperty.SetValue(this, value); }
        }

        public void Show()
        {
            this.OnShow();
            // ClosedCommand runs only after OnShow returns, and is executed with a null parameter.
            if (this.ClosedCommand != null && this.ClosedCommand.CanExecute(null))
            {
                this.ClosedCommand.Execute(null);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            Type type = this.GetType();
            // A type has at most one public parameterless constructor, so SingleOrDefault returns
            // that constructor or null.
            var ctor =
                type.GetConstructors()
                    .SingleOrDefault(c => c.GetParameters().Length == 0);
            Freezable dialog;
            if (ctor != null)
                dialog = Activator.CreateInstance(type) as Freezable;
            else
            {
                dialog = DI.Container.Instance.Get(type) as Freezable;
            }
            return dialog;
        }
    }
}
