/*
 * Maps attribute ids from the old form to the new form and back again.
 */
namespace Integration.Concepts.Syncing
{
    public interface IConfigAttributeIdTranslator
    {
        string TranslateId(string oldId);
        string InverseTranslateId(string newId);
    }
}
