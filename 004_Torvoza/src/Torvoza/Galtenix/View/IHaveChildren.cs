/*
 * Tree node for views: an observable child collection, a label, a settable selection state and a
 * read-only Selectable flag.
 */
using System.Collections.ObjectModel;

namespace Torvoza.Galtenix.View 
{
    public interface IHaveChildren{
        ObservableCollection<IHaveChildren> Children { get; }
        bool Selected { get; set; }
        bool Selectable { get; }
        string Label { get; }
    }
}
