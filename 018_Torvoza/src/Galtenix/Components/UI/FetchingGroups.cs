/*
 * Declares a class whose only member is a private object-valued Scope property.
 */
namespace Galtenix.Components.UI
{
    public class FetchingGroups
    {
        private object Scope { get; set; }
    }
}
