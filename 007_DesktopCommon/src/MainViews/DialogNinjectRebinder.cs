/*
 * For the lifetime of an instance, replaces the kernel bindings for IPerspectiveModule, Mediator
 * and IMessenger with dialog-specific ones. The constructor records the existing binding objects
 * before unbinding them. Dispose removes the dialog bindings and re-adds the recorded ones, so the
 * originals come back only when Dispose runs.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.MainViews.Dialogs;
using Frontend.Infrastructure.Notification;
using Infrastructure.Framework.Ninject;
using Ninject.Planning.Bindings;

namespace Desktop.Common.MainViews
{
    /// <summary>
    ///     RAII for rebinding Ninject dependencies in the peculiar case of dialogs using typical modules, whose dependencies
    ///     on object instances (as opposed to types) needs to be overridden.
    /// </summary>
    public sealed class DialogNinjectRebinder : IDisposable
    {
        private readonly IContainerNinject ninject;
        private readonly List<IBinding> originalBindings;

        private Frontend.Infrastructure.Notification.Mediator dummyPerspectiveMediator;
        private IMessenger dialogMessenger;

        public DialogNinjectRebinder(IContainerNinject ninject)
        {
            this.ninject = ninject;
            originalBindings = new List<IBinding>();
            originalBindings.AddRange(this.ninject.Kernel.GetBindings(typeof(IPerspectiveModule)));
            originalBindings.AddRange(this.ninject.Kernel.GetBindings(typeof(Frontend.Infrastructure.Notification.Mediator)));
            originalBindings.AddRange(this.ninject.Kernel.GetBindings(typeof(IMessenger)));

            this.ninject.Kernel.Unbind<IPerspectiveModule>();
            this.ninject.Kernel.Unbind<Frontend.Infrastructure.Notification.Mediator>();
            this.ninject.Kernel.Unbind<IMessenger>();

            this.ninject.Kernel.Bind<IPerspectiveModule>().To<DialogPerspectiveModule>();
            // The unconditional Mediator binding asks DialogStatus for the dialog mediator on
            // every resolution.
            this.ninject.Kernel.Bind<Frontend.Infrastructure.Notification.Mediator>()
                .ToMethod(c => DialogStatus.GetDialogMediator());
            // Targets marked with PerspectiveContextAttribute get a shared dummy mediator, created
            // on first use. Ninject prefers a matching conditional binding over the unconditional
            // one above.
            this.ninject.Kernel.Bind<Frontend.Infrastructure.Notification.Mediator>().ToMethod(
                    c => dummyPerspectiveMediator ?? (dummyPerspectiveMediator = new Frontend.Infrastructure.Notification.Mediator("DummyPerspective")))
                .WhenTargetHas<Desktop.Common.Configuration.PerspectiveContextAttribute>();
            // One messenger is created on the first resolution and reused for every later one
            // while this rebinder is active.
            this.ninject.Kernel.Bind<IMessenger>().ToMethod(
                context => dialogMessenger ?? (dialogMessenger = Messenger.Create("Dialog")));
        }

        public void Dispose()
        {
            // The dialog bindings are removed first so that the restored originals do not sit
            // alongside them.
            ninject.Kernel.Unbind<IPerspectiveModule>();
            ninject.Kernel.Unbind<Frontend.Infrastructure.Notification.Mediator>();
            ninject.Kernel.Unbind<IMessenger>();

            foreach (var binding in originalBindings)
            {
                ninject.Kernel.AddBinding(binding);
            }

            // Clearing these fields drops this instance's references to the dialog messenger and
            // the dummy mediator.
            dialogMessenger = null;
            dummyPerspectiveMediator = null;
        }
    }
}
