/*
 * Describes one field of a dynamic form, addressed by flag, group, group element and field
 * numbers. It carries display data, a settable value, an overwritten value and a Revert operation.
 */
using Infrastructure.DynGUI;

namespace Domain.Services.DynGUI
{
    public interface IDynamicFieldData
    {
        string FlagNo { get; }
        string GroupNo { get; }
        string GroupElementNo { get; }
        string FieldNo { get; }
        bool ReadOnly { get; }
        string Label { get; }
        MarkType MarkType { get; }
        string ToolTipText { get; }
        string FieldType { get; }
        object ValueAsObject { get; set; }
        object OverwrittenValueAsObject { get; }
        void Revert();
    }
}
