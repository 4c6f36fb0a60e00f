/*
 * Wraps one DbParametricItem as a list row, exposing bindable styling (weight, color, highlight)
 * and a per-column value lookup through GetValue. Refresh swaps in a new item and re-notifies the
 * bound properties. Equality and hash code follow the wrapped item rather than the wrapper.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Frontend.WPF.ViewModel;

namespace Frontend.Controls.WPF.ParametricItemList
{
    public abstract class ParametricItemListItemViewModelBase<TItem> : ViewModelBase
        where TItem : DbParametricItem
    {
        private FontWeight fontWeight = FontWeights.Normal;
        private bool isHighlighted;

        public TItem Item { get; set; }

        public FontWeight FontWeight
        {
            get { return fontWeight; }
            set
            {
                fontWeight = value;
                Notify("FontWeight");
            }
        }

        public virtual Brush TextColor { get; set; } = Brushes.Black;

        public virtual bool IsHighlighted
        {
            get { return this.isHighlighted; }
            set
            {
                this.isHighlighted = value;
                Notify("IsHighlighted");
            }
        }

        /// <summary>
        /// TextColor's setter raises no notification, so Refresh is where a changed color, along
        /// with the new Item and FontWeight, reaches the bindings.
        /// </summary>
        public virtual void Refresh(TItem item)
        {
            Item = item;

            Notify(() => Item);
            Notify(() => FontWeight);
            Notify(() => TextColor);
        }

        public virtual object GetValue(AttributeDefinition definition)
        {
            try
            {
                if (Item == null)
                    return "<?>";

                // A missing item or column yields the visible placeholder "<?>" rather than null.
                if (definition == null)
                    return "<?>";

                // First, do other handling for special case, where we have cached a view, that uses join on an older item using different item version, that do
                // not have join definitions used in Item
                if (definition is DbSelectAttributeDefinition && Item.HasAttribute(definition) == false)
                {
                    // return basic default value depending on the attribute type
                    switch (definition.AttributeType.StorageType)
                    {
                        // Defaults are an empty string, a boxed int 0 for both Int and Double,
                        // false for Bool, and null for any other storage type.
                        case AttributeStorageType.String:
                            return string.Empty;
                        case AttributeStorageType.Int:
                        case AttributeStorageType.Double:
                            return 0;
                        case AttributeStorageType.Bool:
                            return false;
                        default:
                            return null;
                    }
                }

                return Item.GetValue(definition);
            }
            catch (Exception)
            {
                // Any failure while reading the value turns into null instead of propagating to
                // the caller.
                return null;
            }
        }

        public override bool Equals(object obj)
        {
            var otherItem = obj as ParametricItemListItemViewModelBase<TItem>;
            // Equality needs a non-null Item on this side; two wrappers are equal when their items
            // are, whatever the wrapper instances.
            return otherItem != null && Item != null && Item.Equals(otherItem.Item);
        }

        public override int GetHashCode()
        {
            if (this.Item != null)
                return this.Item.GetHashCode();

            // Without an item the hash falls back to the base implementation.
            return base.GetHashCode();
        }
    }
}
