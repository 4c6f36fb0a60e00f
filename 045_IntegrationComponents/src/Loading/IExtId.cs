/*
 * External id that exposes its string value and can report whether it is empty.
 */
namespace Integration.Components.Loading
{
    public interface IExtId
    {
        bool IsEmpty();
        string Value { get; }
    }
}
