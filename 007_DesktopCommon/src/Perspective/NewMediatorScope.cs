using System;
using System.Collections.Concurrent;
using Desktop.Common.MainViews;
using Infrastructure.Notification;
using Frontend.Infrastructure.Notification;
using Domain;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Perspective
{
    /// <summary>
    /// Handles scoping of mediators used for sending messages to and from different dialogs.
    /// In addition, it also controls what dialog that should recieve key input using the "DialogStatus".
    /// With multiple dialogs opened, the input should only be sent to the topmost one.
    /// Some things are "global" functions that are always active, that is why this scope is disposable.
    /// When a dialog is opened, a scoped messenger is needed to send and recieve messages. This scope handles that.
    /// This scope is disposed when a dialog is closed, making the scoped messenger available for disposal by the GC.
    /// </summary>
    public sealed class NewMediatorScope : IDisposable
    {
        private readonly string key;

        /// <summary>
        /// Creating the scope makes this key's mediator the topmost dialog mediator, so it receives
        /// input until disposed.
        /// </summary>
        public NewMediatorScope(string key)
        {
            this.key = key;
            DialogStatus.PushDialogMediator(MediatorList.Instance.GetOrAdd(key));
        }

        /// <summary>
        /// Goes through GetOrAdd, so reading this after Dispose creates a new, unpushed mediator
        /// for the same key.
        /// </summary>
        public Mediator Scope
        {
            get { return MediatorList.Instance.GetOrAdd(key); }
        }

        /// <summary>
        /// Removing first fires MediatorRemoved before the dialog status drops back to the previous
        /// dialog; scopes must be disposed in reverse order of creation.
        /// </summary>
        public void Dispose()
        {
            MediatorList.Instance.Remove(key);
            DialogStatus.PopDialogMediator();
        }
    }
}
