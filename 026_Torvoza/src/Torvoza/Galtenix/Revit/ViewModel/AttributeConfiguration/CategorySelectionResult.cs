/*
 * Immutable result of a category selection, pairing the chosen category identifiers with whether
 * the selection was completed.
 */
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    public class CategorySelectionResult
    {
        public CategorySelectionResult(IIdentifierCollection categoryIds, bool wasCompleted)
        {
            WasCompleted = wasCompleted;
            CategoryIds = categoryIds;
        }

        public bool WasCompleted { get; private set; }
        public IIdentifierCollection CategoryIds { get; private set; }
    }
}
