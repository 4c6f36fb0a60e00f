/*
 * Declares one call that produces a ModelNameFilterDefinition wrapped in Maybe.
 */
using Infrastructure.Syntax;

namespace Integration.Components.Loading
{
    public interface ICanCreateModelNameFilter
    {
        Maybe<ModelNameFilterDefinition> CreateModelNameFilter();
    }
}
