/*
 * A row holds a project item, an external item, or both. Cell values come from the project item
 * when there is one. Otherwise they come from the external item through GetMatchingElement or,
 * without it, through the handler's attribute configuration. Equality and hashing follow the
 * project item when present and the external item otherwise, so two unmatched rows count as equal
 * exactly when their external items are equal.
 */
using System;
using System.Linq;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using IExternalItem = Integration.Concepts.Model.IExternalItem;

namespace Desktop.Common.Lists
{
    /// <summary>
    /// A row of a list of project items that may show the matching object of an external data
    /// source, or only that object (an unmatched model object).
    /// </summary>
    public class ExternalListItemViewModel<TItem, TExternalItem> : ParametricItemListItemViewModelBase<TItem>
        where TItem : DbParametricItem, new()
        where TExternalItem : class, IExternalItem
    {
        public ExternalListItemViewModel()
        {
        }

        public ExternalListItemViewModel(TExternalItem externalItem)
        {
            ExternalItem = externalItem;
        }

        public TExternalItem ExternalItem
        {
            get;
            set;
        }

        public IExternalObjectHandler<TItem, TExternalItem> ExternalObjectHandler
        {
            get;
            set;
        }

        /// <summary>
        /// The configuration element (the external attribute) that an attribute of the list's
        /// columns is matched with; set by the list for the rows it adds.
        /// </summary>
        public Func<AttributeDefinition, IAttributeConfigurationElement> GetMatchingElement { get; set; }

        /// <summary>
        /// Linked only when both sides are set; a row with just one side shows the broken-link
        /// icon.
        /// </summary>
        public bool IsLinked => Item != null && ExternalItem != null;

        public virtual string LinkStatusIcon
        {
            get
            {
                if (!IsLinked)
                    return "/Frontend.Resources.WPF;component/Resources/Link-broken_30.png";
                else
                    return "/Frontend.Resources.WPF;component/Resources/Link_30.png";
            }
        }

        /// <summary>
        /// Sources are tried in order: project item, then GetMatchingElement, then the handler's
        /// configuration. A missing handler gives null, while a missing configuration or an
        /// unmatched attribute gives an empty string. For example, with no project item and a
        /// matcher that returns null for a column, that cell shows empty.
        /// </summary>
        public override object GetValue(AttributeDefinition definition)
        {
            if (Item != null) return base.GetValue(definition);

            if (GetMatchingElement != null)
            {
                var matchingElement = GetMatchingElement(definition);
                return matchingElement == null ? string.Empty : ExternalItem.GetElementValue(matchingElement.ExternalAttributeDefinition).Value;
            }

            if (ExternalObjectHandler == null)
                return null;

            var configuration = ExternalObjectHandler.AttributeConfiguration;

            if (configuration == null)
                return string.Empty;

            // Only the first configuration element mapped to this column's attribute is used.
            var configurationElement = configuration.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition == definition);

            if (configurationElement == null)
                return string.Empty;

            return ExternalItem.GetElementValue(configurationElement.ExternalAttributeDefinition).Value;
        }

        public override bool Equals(object obj)
        {
            // Without a project item the row must have an external item, else
            // ArgumentNullException. It then equals another row of the same generic type whose
            // external item is equal. For any other object, or when a project item is set, base
            // equality decides.
            if (Item == null)
            {
                ThrowIfExternalItemIsNull();

                if (obj is ExternalListItemViewModel<TItem, TExternalItem>)
                {
                    var other = (ExternalListItemViewModel<TItem, TExternalItem>) obj;
                    var otherExternalItem = other.ExternalItem;
                    return ExternalItem.Equals(otherExternalItem);
                }
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Mirrors Equals: unmatched rows hash their external item (throwing if it is null),
            // and other rows hash their project item.
            if (Item == null)
            {
                ThrowIfExternalItemIsNull();
                return ExternalItem.GetHashCode();
            }

            return Item.GetHashCode();
        }

        private void ThrowIfExternalItemIsNull()
        {
            if (ExternalItem == null)
                throw new ArgumentNullException();
        }
    }
}
