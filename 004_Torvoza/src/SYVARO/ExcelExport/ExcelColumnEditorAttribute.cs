/*
 * Wraps an attribute descriptor as an editable Excel column entry, copying its group name, label
 * and help text into settable properties while the string id stays read from the descriptor.
 */
using System.Diagnostics;
using Infrastructure.ORM.Attribute;

namespace SYVARO.ExcelExport
{
    using Frontend.Controls.WPF.GridListView;

    [DebuggerDisplay("{StringId}")]
    public class ExcelColumnEditorAttribute : IAttributeDefinition
    {
        private readonly IAttributeDescriptor attributeDefinition;

        /// <summary>
        /// The descriptor's values are copied once here, so later changes to the descriptor's label
        /// or group do not reach these properties.
        /// </summary>
        public ExcelColumnEditorAttribute(IAttributeDescriptor attributeDefinition)
        {
            this.attributeDefinition = attributeDefinition;

            this.GroupName = this.attributeDefinition.GroupName;
            this.Label = this.attributeDefinition.Label;
            this.HelpText = this.attributeDefinition.LabelHelpText;
        }

        public IAttributeDescriptor AttributeDescriptor => this.attributeDefinition;

        /// <summary>
        /// This is read through the descriptor on each access rather than stored.
        /// </summary>
        public string StringId => this.attributeDefinition.Attribute.StringId;

        public int CurrentPosition { get; set; }

        public int DefaultPosition { get; set; }

        public string GroupName { get; set; }

        public string HelpText { get; set; }

        public ListViewColumnIncludeOption IncludeOption { get; set; }

        public bool IsIncluded { get; set; }

        public string Label { get; set; }

        public void Reset()
        {
        }
    }
}
