using System.Collections.Generic;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A toolbar button that opens a menu: the items come from the menu item provider, the button is
    /// enabled while the provider is, and hidden when the provider can't be visible.
    /// </summary>
    public class ToolbarDropdownButtonViewModel : ToolbarButtonViewModel
    {
        private bool isOpen;

        public ToolbarDropdownButtonViewModel(string header, string largeIconName, string smallIconName, Mediator mediator, IMenuItemProvider popup,
            bool addArrowToCaption = false, CanExecuteThread threadToExecuteOn = CanExecuteThread.UI)
            : base(mediator, new VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfDropdownButtonCannotBeVisible(popup) }), threadToExecuteOn)
        {
            Title = header;
            Icon = largeIconName;
            Overlay = smallIconName;
            Popup = popup;
            AddArrowToCaption = addArrowToCaption;
            if (popup != null)
            {
                popup.IsEnabledChanged += RaiseCanExecuteChanged;
            }
        }

        public IMenuItemProvider Popup { get; }
        public bool AddArrowToCaption { get; }

        /// <summary>
        /// The report dropdown gets its own template.
        /// </summary>
        public bool IsForReports { get; set; }

        public IList<object> MenuItems => Popup?.MenuItems;

        /// <summary>
        /// Whether the menu is open; the client closes it before it acts on a menu choice.
        /// </summary>
        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                OnPropertyChanged(nameof(IsOpen));
            }
        }

        public override bool CanBeVisible => Popup == null || Popup.CanBeVisible;

        public override bool CanExecute(object parameter)
        {
            return Popup != null && Popup.IsEnabled;
        }

        public override void Unload()
        {
            Popup?.IsEnabledChanged.RemoveHandler(RaiseCanExecuteChanged);
            base.Unload();
        }
    }
}
