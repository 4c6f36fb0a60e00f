/*
 * Acts as the base for equipment list menu providers. The menu can show if any item can show, and
 * counts as enabled if any item is visible. EnsureDataIsSaved saves pending changes before running
 * an action, then refreshes the list.
 */
using System;
using System.Linq;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public abstract class EquipmentListMenuItemsProviderBase : MenuItemProviderBase
    {
        protected EquipmentListMenuItemsProviderBase()
        {
        }

        public override bool CanBeVisible
        {
            get { return MenuItems.Cast<IToolbarButtonViewModel>().Any(a => a.CanBeVisible); }
        }

        public override bool IsEnabled
        {
            get { return MenuItems.Cast<IToolbarButtonViewModel>().Any(a => a.IsVisible); }
        }

        protected void EnsureDataIsSaved(IEquipmentListViewModel source, Action actionThatRequiresSavedData, RefreshOptions refreshOption)
        {
            if (source.HasChanges())
                source.Save();

            actionThatRequiresSavedData.Invoke();

            // Runs even when nothing was saved.
            source.Refresh(refreshOption);
        }
    }
}
