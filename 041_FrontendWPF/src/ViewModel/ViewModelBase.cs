namespace Frontend.WPF.ViewModel
{
    using Frontend.WPF.PropertyChanged;
    using System;
    using System.Windows;

    /// <summary>
    /// Base for view models: raises property changes, requests closing through events, and shows
    /// message boxes.
    /// </summary>
    public abstract class ViewModelBase : PropertyChangedImpl, IViewModelBase
    {
        private bool dialogResult;

        protected ViewModelBase()
        {
            dialogResult = false;
            // Defaults to a no-op, so OnInit can be invoked without a null check.
            OnInit = () => { };
        }

        /// <summary>
        ///     Handle this one to close when using WPF navigation
        /// </summary>
        public event Action RequestCloseAction;

        /// <summary>
        ///     Handle this one to close when using MVVM navigation (recommended)
        /// </summary>
        public event EventHandler RequestCloseEventHandler;

        /// <summary>
        ///     Set to true if you want it to close and also dialog to be true, for MVVM call Close() first
        /// </summary>
        public bool DialogResult
        {
            get => dialogResult;
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set
            {
                dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        /// <summary>
        ///     Handle close for when user requests a close operation like Alt+F4 or clicking the X
        ///     True: Will close window.
        ///     False: Will not close window.
        /// </summary>
        public virtual bool CanClose() => true;

        /// <summary>
        /// Yes/No/Cancel, with No as the default answer.
        /// </summary>
        public MessageBoxResult AskFor(string message, string caption)
        {
            return MessageBox.Show(message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.No);
        }

        public bool AskForBool(string message)
        {
            // Returns true only for Yes. Closing the box or pressing Escape counts as No.
            return MessageBox.Show(message, Languages.Language.GetLang("LANG_WARNING"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes;
        }

        public void Error(string message)
        {
            // MessageBoxImage.Hand shows the stop/error icon.
            MessageBox.Show(message, Languages.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        public MessageBoxResult AskFor(string message)
        {
            return this.AskFor(message, Languages.Language.GetLang("LANG_WARNING"));
        }

        protected virtual void HandleWindowClosing()
        {
        }

        protected virtual void OnSubscribeToEvents()
        {
        }

        protected virtual void OnUnsubscribeFromEvents()
        {
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnInitialDataLoad()
        {
        }

        /// <summary>
        /// HandleWindowClosing always runs first. RequestCloseEventHandler is raised only when
        /// nobody subscribes to RequestCloseAction, so the two close routes never both fire.
        /// </summary>
        protected void Close()
        {
            HandleWindowClosing();
            if (RequestCloseAction != null)
            {
                RequestCloseAction?.Invoke();
            }
            else
            {
                RequestCloseEventHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        public System.Action OnInit { get; protected set; }
    }
}
