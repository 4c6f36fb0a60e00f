/*
 * Adapts an attribute descriptor to the grid column editor's IGridAttributeDefinition. Group,
 * label and help text are copied once in the constructor, while StringId and AttributeDescriptor
 * read through to the descriptor.
 */
using System;
using Frontend.Controls.WPF.GridListView;
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport
{
    [System.Diagnostics.DebuggerDisplay("{StringId}")]
    public class ExcelColumnEditorAttribute : IGridAttributeDefinition
    {
        private readonly IAttributeDescriptor attributeDefinition;

        /// <summary>
        /// The copied texts are snapshots; later edits to these properties leave the descriptor
        /// untouched.
        /// </summary>
        public ExcelColumnEditorAttribute(IAttributeDescriptor attributeDefinition)
        {
            this.attributeDefinition = attributeDefinition;
            GroupName = this.attributeDefinition.GroupName;
            Label = this.attributeDefinition.Label;
            HelpText = this.attributeDefinition.LabelHelpText;
        }

        public IAttributeDescriptor AttributeDescriptor => attributeDefinition;

        public string StringId => attributeDefinition.Attribute.StringId;

        public int CurrentPosition { get; set; }

        public int DefaultPosition { get; set; }

        public string GroupName { get; set; }

        public string HelpText { get; set; }

        public ListViewColumnIncludeOption IncludeOption { get; set; }

        public bool IsIncluded { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Does nothing, so positions and inclusion flags keep their current values.
        /// </summary>
        public void Reset()
        {
        }
    }
}
