/*
 * Enumerates object kinds, where Unknown is first and so is the default zero value.
 */
namespace Integration.Concepts.Import.Classifications
{
    public enum ObjectType
    {
        Unknown,
        System,
        Component
    }
}
