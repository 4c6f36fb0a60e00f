/*
 * Sealed class with no members, so an instance carries no data beyond its type.
 */
using Domain;

namespace Desktop.Common.Events
{
    public sealed class RequestExistingItemsDialog
    {
     
    }

}
