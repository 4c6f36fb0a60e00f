/*
 * Immutable bundle of settings for a multiple entity selection dialog: title, inner selectors,
 * list parameters, default selection and the multi-select flag. The properties have private
 * setters, so nothing outside the constructor can change them.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Frontend.Controls.WPF.Lists;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple
{
    public class DialogConfiguration<TEntity> where TEntity : DbParametricItem, new()
    {
        public string Title { get; private set; }
        public IEnumerable<IInnerSelectorViewModel<TEntity>> Selectors { get; private set; }
        public ListParameters<TEntity> ListParameters { get; private set; }
        public IList<TEntity> DefaultSelection { get; private set; }
        public bool MultiSelectionInSelectionView { get; private set; }

        public DialogConfiguration( ListParameters<TEntity> listParameters, IEnumerable<TEntity> defaultSelection, bool multiSelectionInSelectionView,
            IEnumerable<IInnerSelectorViewModel<TEntity>> selectors, string title )
        {
            MultiSelectionInSelectionView = multiSelectionInSelectionView;
            ListParameters = listParameters;
            // Copied into a list at construction, so later changes to the source sequence are not
            // seen. A null argument makes ToList throw ArgumentNullException.
            DefaultSelection = defaultSelection.ToList();
            this.Selectors = selectors;
            Title = title;
        }
    }
}
