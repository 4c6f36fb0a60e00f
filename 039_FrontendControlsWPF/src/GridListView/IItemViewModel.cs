/*
 * Row view model that raises RefreshItem as a plain EventHandler event.
 */
namespace Frontend.Controls.WPF.GridListView
{
    #region USING

    using System;

    #endregion

    public interface IItemViewModel
    {
        #region EVENTS

        event EventHandler RefreshItem;

        #endregion
    }
}
