/*
 * Holds what the selection view needs in a dialog without a dropdown: list parameters, preselected
 * entities, inner selectors, title and the multi-selection flag. The constructor sets all of them
 * except SelectorFilter, which can be set afterwards and stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.Controls.WPF.Lists;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class DialogConfiguration<TEntity>
        where TEntity : DbParametricItem, new()
    {
        public DialogConfiguration(
            ListParameters<TEntity> listParameters,
            IEnumerable<TEntity> defaultSelection, 
            bool multiSelectionInSelectionView,
            IEnumerable<IInnerSelectorViewModel<TEntity>> selectors,
            string title)
        {
            MultiSelectionInSelectionView = multiSelectionInSelectionView;
            ListParameters = listParameters;
            // ToList copies the preselection into a new list, so the caller adding or removing
            // items later does not affect it, and a null sequence makes ToList throw.
            DefaultSelection = defaultSelection.ToList();
            Selectors = selectors;
            Title = title;
        }

        public string Title { get; }

        public IEnumerable<IInnerSelectorViewModel<TEntity>> Selectors { get; }

        public ListParameters<TEntity> ListParameters { get; }

        public Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TEntity>> SelectorFilter { get; set; }

        public IList<TEntity> DefaultSelection { get; }

        public bool MultiSelectionInSelectionView { get; }
    }
}
