using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Frontend.WPF.Visibility;
using Language = Languages.Language;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A toolbar button over a desktop command: it is itself the ICommand the ribbon binds to and
    /// hands Execute/CanExecute on to the command. It is hidden when the command's static
    /// permission checks fail. With CanExecuteThread.Background the command's CanExecute is
    /// evaluated off the UI thread and the button answers with the last result.
    /// </summary>
    public class ToolbarButtonViewModel : IToolbarButtonViewModel, INotifyPropertyChanged
    {
        private readonly CanExecuteThread canExecuteThread;
        private readonly SynchronizationContext uiContext;
        private string title;
        private string toolTip;
        private bool useLargeIcon;
        private string overlay;
        private bool lastCanExecute;
        private string icon;
        private string iconGroup;
        private string image;
        private IVisibilityRules visibilityRules;

        public ToolbarButtonViewModel(Mediator scope, IDesktopCommand command, string icon = "", string overlay = "", CanExecuteThread canExecuteThread = CanExecuteThread.UI)
            : this(scope, new VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfStaticPermissionCheckFailsRule(command) }), canExecuteThread)
        {
            Command = command;
            Icon = icon;
            this.overlay = overlay;
            title = command?.Title;

            if (command is INeedOwner needsOwner)
            {
                needsOwner.Owner = this;
            }

            if (command != null)
            {
                command.CanExecuteChanged += OnCommandCanExecuteChanged;
                command.PropertyChanged += OnCommandPropertyChanged;
            }

            RefreshCanExecute();
        }

        /// <summary>
        /// A button of the Midafen window: its command is raised in the window's own scope (a
        /// Midafen command) or in the perspective's (a desktop command), and the icon is named by
        /// its group and key.
        /// </summary>
        public ToolbarButtonViewModel(Desktop.Common.Notification.Mediator scope, IDesktopCommand command, string iconGroup = "", string icon = "")
            : this(command?.Scope, command, icon)
        {
            this.iconGroup = iconGroup;
        }

        /// <summary>
        /// A button without a command (toggle buttons), shown by the given rules.
        /// </summary>
        protected ToolbarButtonViewModel(Mediator scope, IVisibilityRules rules, CanExecuteThread canExecuteThread)
        {
            Scope = scope;
            this.canExecuteThread = canExecuteThread;
            uiContext = SynchronizationContext.Current;
            VisibilityRules = rules ?? new VisibilityRules.VisibilityRules();
        }

        public event EventHandler CanExecuteChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public Mediator Scope { get; }
        public IDesktopCommand Command { get; }
        /// <summary>
        /// The rules that show the button; rules given later (an object initializer's) are followed as the
        /// constructor's are: a change of their visibility refreshes IsVisible.
        /// </summary>
        public IVisibilityRules VisibilityRules
        {
            get { return visibilityRules; }
            set
            {
                visibilityRules = value;
                visibilityRules.VisibilityChanged += visibility => OnPropertyChanged(nameof(IsVisible));
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged(nameof(Title)); }
        }

        public string ToolTip
        {
            get { return toolTip ?? Title; }
            set { toolTip = value; OnPropertyChanged(nameof(ToolTip)); }
        }

        /// <summary>
        /// Sets the tool tip from a language constant.
        /// </summary>
        public string ToolTipConstant
        {
            set { ToolTip = Language.GetLang(value); }
        }

        public bool UseLargeIcon
        {
            get { return useLargeIcon; }
            set { useLargeIcon = value; OnPropertyChanged(nameof(UseLargeIcon)); }
        }

        public virtual string Icon
        {
            get { return icon; }
            set { icon = value; RefreshImages(); }
        }

        /// <summary>
        /// The icon group (IconManager's resource dictionary) the icon key is looked up in; the
        /// common group when empty.
        /// </summary>
        public string IconGroup
        {
            get { return iconGroup; }
            set { iconGroup = value; RefreshImages(); }
        }

        /// <summary>
        /// An image file of the resources shown instead of an icon.
        /// </summary>
        public string Image
        {
            get { return image; }
            set { image = value; RefreshImages(); }
        }

        public string Overlay
        {
            get { return overlay; }
            set { overlay = value; RefreshImages(); }
        }

        /// <summary>
        /// Where the overlay sits on the icon: IconManager composes a common image with its overlay
        /// at the bottom right, the one placement it draws.
        /// </summary>
        public OverlayIconPlacement OverlayPlacement { get; set; } = OverlayIconPlacement.BottomRight;

        public ImageSource LargeIcon => GetImage();
        public ImageSource SmallIcon => GetImage();
        public ImageSource SmallImage => GetImage();
        public ImageSource LargeImage => GetImage();

        public bool IsVisible => CanBeVisible && VisibilityRules.Visibility == ObjectVisibility.Visible;

        public virtual bool CanBeVisible => Command == null || Command.StaticPermissionChecks.HasPermissions;

        public virtual bool CanExecute(object parameter)
        {
            if (Command == null)
            {
                return true;
            }

            return canExecuteThread == CanExecuteThread.Background ? lastCanExecute : Command.CanExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            Command?.Execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            RefreshCanExecute();
        }

        public virtual void Unload()
        {
            if (Command != null)
            {
                Command.CanExecuteChanged -= OnCommandCanExecuteChanged;
                Command.PropertyChanged -= OnCommandPropertyChanged;
            }
        }

        protected void RefreshImages()
        {
            OnPropertyChanged(nameof(Icon));
            OnPropertyChanged(nameof(Overlay));
            OnPropertyChanged(nameof(LargeIcon));
            OnPropertyChanged(nameof(SmallIcon));
            OnPropertyChanged(nameof(LargeImage));
            OnPropertyChanged(nameof(SmallImage));
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDesktopCommand.Title))
            {
                Title = Command.Title;
            }
        }

        private ImageSource GetImage()
        {
            if (!string.IsNullOrEmpty(Image))
            {
                return IconManager.GetImage(Image);
            }

            if (string.IsNullOrEmpty(Icon))
            {
                return null;
            }

            return string.IsNullOrEmpty(IconGroup) ? IconManager.GetCommonImage(Icon, Overlay ?? string.Empty) : IconManager.GetImage(IconGroup, Icon, Overlay ?? string.Empty);
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            RefreshCanExecute();
        }

        private void RefreshCanExecute()
        {
            if (Command == null || canExecuteThread != CanExecuteThread.Background)
            {
                OnUiThread(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
                return;
            }

            Task.Run(() => Command.CanExecute(null)).ContinueWith(task =>
            {
                lastCanExecute = task.Status == TaskStatus.RanToCompletion && task.Result;
                OnUiThread(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
            });
        }

        private void OnUiThread(Action action)
        {
            if (uiContext == null || SynchronizationContext.Current == uiContext)
            {
                action();
            }
            else
            {
                uiContext.Post(state => action(), null);
            }
        }
    }
}
