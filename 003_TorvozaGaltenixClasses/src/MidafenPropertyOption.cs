using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// One entry of the Midafen property list of an IFC import configuration: a Midafen import
    /// attribute (by its string id), a technical-data field (FieldCache), the blank entry or the
    /// entry that opens the technical-data field picker.
    /// </summary>
    public class MidafenPropertyOption
    {
        public enum MidafenPropertyOptionType
        {
            Empty_String,
            Technical_Data,
            Midafen_Attribute,
            Midafen_Field
        }

        public MidafenPropertyOption(MidafenPropertyOptionType optionType, string label, string stringId)
        {
            this.OptionType = optionType;
            this.Label = label;
            this.StringId = stringId;
        }

        public MidafenPropertyOption(ImportAttribute attribute)
            : this(MidafenPropertyOptionType.Midafen_Attribute, attribute.Label, attribute.AttributeStringId)
        {
        }

        public MidafenPropertyOption(string label, FieldCache fieldCache)
            : this(MidafenPropertyOptionType.Midafen_Field, label, string.Empty)
        {
            this.FieldCache = fieldCache;
        }

        public MidafenPropertyOptionType OptionType { get; }

        public string Label { get; }

        public string StringId { get; }

        public FieldCache FieldCache { get; }

        public override string ToString() => this.Label;
    }
}
