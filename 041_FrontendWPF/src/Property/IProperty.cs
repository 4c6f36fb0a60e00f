/*
 * Describes one property: its displayable definition, value, change and read-only flags, and enum
 * choices. It also has hooks for reset, focus loss and multi-edit changes.
 */
using System.Collections.ObjectModel;
using Infrastructure.Property.Model;

namespace Frontend.WPF.Property
{
    public interface IProperty
    {
        IDisplayablePropertyDefinition Definition { get; }
        bool HasChanged { get; }
        bool IsReadOnly { get; }
        object Value { get; set; }
        ObservableCollection<object> DataEnumCollection { get; }
        void RefreshReadOnly();
        void Reset();
        void MultiEditStateChanged();
        void LostFocus();
    }
}
