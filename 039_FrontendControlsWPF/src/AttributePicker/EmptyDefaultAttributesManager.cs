using System.Collections.Generic;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// The defaults manager of a picker without stored defaults (the data provider's until one is
    /// registered): it holds none, and saving, restoring and deleting are never possible.
    /// </summary>
    public class EmptyDefaultAttributesManager : IDefaultAttributesManager
    {
        public WeakEvent DefaultRestored { get; set; } = new WeakEvent();

        public SimpleOrderedDictionary<IAttributeDefault> DefaultsCollection { get; } = new SimpleOrderedDictionary<IAttributeDefault>(d => d.Position, d => d.StringId);

        public bool CanDeleteDefault() => false;

        public void DeleteDefault()
        {
        }

        public bool CanSaveDefault(IEnumerable<IIncludedAttribute> currentlyUsedAttributes) => false;

        public void SaveDefault(IEnumerable<IIncludedAttribute> attributes)
        {
        }

        public bool CanRestoreDefault(IEnumerable<IIncludedAttribute> currentlyUsedAttributes) => false;

        public void RestoreDefault()
        {
        }

        public void PopulateFromPersister()
        {
        }

        public void AddToDefaultCollection(IIncludedAttribute includedAttribute)
        {
        }

        public void RemoveFromDefaultCollection(IEnumerable<string> stringIds)
        {
        }
    }
}
