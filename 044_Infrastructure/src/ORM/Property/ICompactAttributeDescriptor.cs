/*
 * Short and extended labels, with switches to use the extended label and to set a label postfix.
 */
namespace Infrastructure.ORM.Property
{
    public interface ICompactAttributeDescriptor
    {
        string Label { get; }
        string ExtendedLabel { get; }

        void UseExtendedLabel(bool value);

        void SetLabelPostFix(string value);
    }
}
