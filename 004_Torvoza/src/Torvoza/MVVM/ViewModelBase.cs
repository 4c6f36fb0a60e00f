using System;
using System.ComponentModel;
using System.Diagnostics;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.MVVM
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event Action RequestCloseAction;
        public event EventHandler RequestCloseEventHandler;


        private bool dialogResult;

        /// <summary>
        /// Is set to <see langword="true" /> when the ok-button in the workitem dialog is pressed.
        /// </summary>
        public bool DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }


        public Action OnInit { get; protected set; }


        protected virtual void HandleWindowClosing()
        {

        }


        protected ViewModelBase()
        {
            dialogResult = false;
            // An empty default lets callers invoke OnInit without a null check.
            this.OnInit = () => { };
        }


        /// <summary>
        /// Commands binding relies on this. A view may subscribe to this event to close the dialog
        /// in which it operates.
        /// </summary>
        protected void Close()
        {
            // Subclass cleanup runs before the view is asked to close. Only one event is raised:
            // RequestCloseEventHandler fires only when RequestCloseAction has no subscribers.
            HandleWindowClosing();
            if (RequestCloseAction != null) RequestCloseAction(); else
            if (RequestCloseEventHandler != null) RequestCloseEventHandler(this, null);

        }


        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on one delegate if a subscriber
            // detaches between them.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }


        protected void Notify<T>(System.Linq.Expressions.Expression<Func<T>> expr)
        {
            PropertyChanged.Raise(expr);
        }

        /// <summary>
        /// Calls to this method are dropped from non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            Type type = GetType();
            if (type.GetProperty(propertyName) == null)
            {
                throw new ArgumentException("Property not found", propertyName);
            }
        }

    }
}
