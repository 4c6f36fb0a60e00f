/*
 * Declares untyped value reads and writes keyed by a string name id.
 */
namespace Integration.Concepts
{
    public interface IHaveValues
    {
        object GetValue(string nameId);
        void SetValue(string nameId, object value);
    }
}
