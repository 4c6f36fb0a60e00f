/*
 * Extends an indexed item with a responsibility label and a permission level.
 */
using Domain;

namespace AddIns
{
    public interface IAmArticle : IIndexedItem
    {
        string Responsibility { get; }
        PermissionLevel Permission { get; }
    }
}
