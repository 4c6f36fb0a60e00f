using System.Collections.Generic;

namespace Galtenix.Components.UI.Views
{
    /// <summary>
    /// Supplies the grouped instance links shown in the system components dialog.
    /// </summary>
    public interface ISystemComponentsDialogDataProvider<out TOut>
    {
        /// <summary>
        /// Each call builds the grouping anew from the current links.
        /// </summary>
        IEnumerable<TOut> GetGroupedInstanceLinks();
    }

    /// <summary>
    /// The same provider with its item type fixed to the dialog's UI groups.
    /// </summary>
    public interface ISystemComponentsDialogDataProvider
    {
        IEnumerable<Mapping.Group> GetGroupedInstanceLinks();
    }
}
