/*
 * Wraps a parametric level item as a tree node. It keeps the item as its data object and a fixed
 * label, and reads the item's id through a delegate supplied at construction.
 */
using System;
using Desktop.Common;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Torvoza.Galtenix.ViewModel
{
    public class DbLevelItemViewModel<TLevelItem> : TreeViewItemViewModel, IDbLevelItemViewModel
        where TLevelItem : IParametricItem, new()
    {
        private readonly TLevelItem levelItem;
        private readonly Func<TLevelItem, int> getId;

        public DbLevelItemViewModel(TLevelItem level, string label, Func<TLevelItem, int> getId)
        {
            this.levelItem = level;
            this.Label = label;
            this.getId = getId;
        }

        public override object DataObject
        {
            get { return levelItem; }
        }

        public int Id
        {
            // The id is computed by calling the delegate on every read, so it reflects the item's
            // current state rather than a stored number.
            get { return getId.Invoke(levelItem); }
        }

        public override string Label { get; }
    }
}
