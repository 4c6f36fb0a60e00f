/*
 * Manages the saved default set of attributes. It checks for and performs save, delete and
 * restore, loads from the persister, and edits the ordered defaults collection. DefaultRestored
 * announces a restore, and the save and restore checks take the currently used attributes.
 */
using System.Collections.Generic;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IDefaultAttributesManager
    {
        WeakEvent DefaultRestored { get; set; }
        SimpleOrderedDictionary<IAttributeDefault> DefaultsCollection { get; }

        bool CanDeleteDefault();
        void DeleteDefault();
        bool CanSaveDefault(IEnumerable<IIncludedAttribute> currentlyUsedAttributes);
        void SaveDefault(IEnumerable<IIncludedAttribute> attributes);
        bool CanRestoreDefault(IEnumerable<IIncludedAttribute> currentlyUsedAttributes);
        void RestoreDefault();
        void PopulateFromPersister();
        void AddToDefaultCollection(IIncludedAttribute includedAttribute);
        void RemoveFromDefaultCollection(IEnumerable<string> stringIds);
    }
}
