/*
 * Searches the main window's owned windows for the first one of type T, and returns it wrapped in
 * Maybe, or Nothing when there is none.
 */
using Frontend.Infrastructure;
using Infrastructure.Syntax;
using System.Linq;

namespace Desktop.Common.Views
{
    public class ViewFinder : IViewFinder
    {
        public virtual Maybe<T> FindOpenDialogOfType<T>()
        {
            foreach (var dialog in GaltenixClient.Current.MainWindow.OwnedWindows.OfType<T>())
                return Maybe.AThing(dialog);

            return Maybe<T>.Nothing;
        }
    }
}
