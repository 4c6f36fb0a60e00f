/*
 * Describes one stored default: which attribute by StringId, its position, and its inclusion
 * state.
 */
using Infrastructure.ORM.Attribute;
using Language = Languages.Language;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IAttributeDefault
    {
        string StringId { get; }
        int Position { get; set; }
        InclusionState State { get; }
    }
}
