/*
 * Converts an item from a master list to a target list, and back again.
 */
using System;

namespace Torvoza.MVVM {
    public interface IListItemConverter {
        object Convert(object masterListItem);
        object ConvertBack(object targetListItem);
    }
}
