/*
 * Looks up an open dialog by its type, wrapped in Maybe<T>.
 */
using Infrastructure.Syntax;

namespace Desktop.Common.Views
{
    public interface IViewFinder
    {
        Maybe<T> FindOpenDialogOfType<T>();
    }
}
