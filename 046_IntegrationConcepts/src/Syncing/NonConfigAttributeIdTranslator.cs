/*
 * Identity translator: both directions return the id unchanged, so no id mapping applies.
 */
namespace Integration.Concepts.Syncing
{
    public class NonConfigAttributeIdTranslator : IConfigAttributeIdTranslator
    {
        public string TranslateId(string oldId) => oldId;

        public string InverseTranslateId(string newId) => newId;
    }
}
