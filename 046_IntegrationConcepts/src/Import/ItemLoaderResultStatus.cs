/*
 * Item loader outcomes; Ok and ItemFound are the same zero value and compare equal.
 */
namespace Integration.Concepts.Import
{
    public enum ItemLoaderResultStatus
    {
        ItemFound,
        Ok = ItemFound,
        ItemNotFound,
        DuplicateItemFound
    }
}
