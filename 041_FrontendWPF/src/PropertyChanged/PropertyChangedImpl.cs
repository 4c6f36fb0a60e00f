/*
 * Base for objects that report property changes, raised by explicit name, by calling member name,
 * or by member lambda. SetProperty assigns a backing field and notifies only when the value
 * differs.
 */
namespace Frontend.WPF.PropertyChanged
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    public abstract class PropertyChangedImpl : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local keeps a handler removed on another thread from turning
            // it null between the check and the call.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void Notify<T>(Expression<Func<T>> expr)
        {
            // Goes through PropertyChangedExtensions.Raise, where the sender comes from the lambda
            // rather than from this.
            PropertyChanged.Raise(expr);
        }

        protected void Notify([CallerMemberName] string propertyName = null)
        {
            this.OnPropertyChanged(propertyName);
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // The name is filled in from the calling member, so this throws only when a caller
            // passes null explicitly.
            global::Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(propertyName, nameof(propertyName));

            // Uses object.Equals, so two nulls count as equal and return false without a notice.
            if (Equals(storage, value))
                return false;

            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Conditional on DEBUG, so calls to it are dropped in other builds.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            if (this.GetType().GetProperty(propertyName) == null)
                throw new ArgumentException("Property not found", propertyName);
        }
    }
}
