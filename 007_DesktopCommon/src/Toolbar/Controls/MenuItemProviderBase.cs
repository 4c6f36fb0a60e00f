using System.Collections.Generic;
using Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// Base of the providers that fill a toolbar dropdown or context menu: MenuItems is built on each
    /// read by GetMenuItems, and RaiseIsEnabledChanged tells the button to re-read IsEnabled.
    /// </summary>
    public abstract class MenuItemProviderBase : IMenuItemProvider
    {
        public virtual bool CanBeVisible => true;

        public virtual bool IsEnabled => true;

        public IList<object> MenuItems => GetMenuItems();

        public WeakEvent IsEnabledChanged { get; set; } = new WeakEvent();

        protected virtual IList<object> GetMenuItems()
        {
            return new List<object>();
        }

        protected void RaiseIsEnabledChanged()
        {
            IsEnabledChanged?.Fire();
        }
    }
}
