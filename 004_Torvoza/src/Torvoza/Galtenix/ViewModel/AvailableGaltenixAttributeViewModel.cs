/*
 * Presents one attribute descriptor as a selectable item. Its group, label, id and help text are
 * read from the descriptor and its attribute on each get. Whether the item is read-only depends
 * only on the canImport flag given at construction.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.ViewModel {

    public class AvailableGaltenixAttributeViewModel {

        private readonly IAttributeDescriptor forAttributeDescriptor;
        private readonly bool canImport;

        public AvailableGaltenixAttributeViewModel(IAttributeDescriptor forAttributeDescriptor, bool canImport)
        {
            this.forAttributeDescriptor = forAttributeDescriptor;
            this.canImport = canImport;
        }

        public IAttributeDefinition AttributeDefinition => forAttributeDescriptor.Attribute;

        public bool IsSelected { get; set; }

        public string AttributeGroup => forAttributeDescriptor.GroupName;

        /// <summary>
        /// The item is read-only exactly when it cannot be imported.
        /// </summary>
        public bool IsReadOnly => !canImport;

        public string StringId => forAttributeDescriptor.Attribute.StringId;

        public string Label => forAttributeDescriptor.Label;

        /// <summary>
        /// HelpText is preferred, and LabelDescription is used only when HelpText is null. An empty
        /// HelpText still wins, and LabelToolTipHint then adds no marker.
        /// </summary>
        public string LabelDescription =>
            forAttributeDescriptor.Attribute.HelpText
            ?? forAttributeDescriptor.Attribute.LabelDescription;

        public string LabelToolTipHint {
            get {
                var descriptionSuffix = string.Empty;
                // A label "Owner" with a description gives "Owner (?)". Without a description it
                // gives just "Owner".
                if (!string.IsNullOrEmpty(LabelDescription)) {
                    descriptionSuffix = " (?)";
                }
                return Label + descriptionSuffix;
            }
        }
    }
}
