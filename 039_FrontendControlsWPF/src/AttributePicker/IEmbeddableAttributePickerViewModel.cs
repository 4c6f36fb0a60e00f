/*
 * A picker view model populated from a data provider; it exposes its tree, raises
 * SelectionChanged, returns selected or available descriptors and hides items by string id.
 */
using System.Collections.Generic;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IEmbeddableAttributePickerViewModel
    {
        IViewFirstAttributeTreeWidgetViewModel TreeViewModel { get; }
		WeakEvent<ILabeledItem> SelectionChanged { get; set; }

        void Populate(IAttributeDataProvider attributeDataProvider);
        IEnumerable<IAttributeDescriptor> GetSelectedAttributes();
		void HideOnly(IEnumerable<string> stringIds);
		void HideIfExists(IEnumerable<string> stringIds);
        IEnumerable<IAttributeDescriptor> GetAvilableAttributes();
	}
}
