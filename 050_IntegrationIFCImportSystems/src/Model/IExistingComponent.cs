/*
 * Exposes the classification code, the id and the editability of a component that already exists.
 */
namespace Integration.IFCImport.Systems.Model
{
    public interface IExistingComponent
    {
        string ClassificationCode { get; }
        int Id { get; }
        bool Editable { get; }
    }
}
