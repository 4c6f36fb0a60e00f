/*
 * Adds a column data format and width to DescriptorAttribute, while the descriptor, inclusion
 * state, default position and read-only override go to the base constructor unchanged.
 */
using Frontend.Controls.WPF.AttributePicker;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public class GridDescriptorAttribute : DescriptorAttribute, IGridDescriptorAttribute
    {
        public GridDescriptorAttribute(
            IAttributeDescriptor attributeDescriptor,
            InclusionState includedState,
            int defaultPosition,
            ListViewColumnDataFormat dataFormat,
            int width,
            IsReadOnlyOverride isReadOnly
        )
            : base(attributeDescriptor, includedState, defaultPosition, isReadOnly)
        {
            DataFormat = dataFormat;
            Width = width;
        }

        public ListViewColumnDataFormat DataFormat { get; }
        /// <summary>
        /// Width has a setter so it can change after construction, while DataFormat stays fixed.
        /// </summary>
        public int Width { get; set; }
    }
}
