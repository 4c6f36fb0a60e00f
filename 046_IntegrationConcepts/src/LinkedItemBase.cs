/*
 * Factory methods that build a LinkedItemBase pairing external items with a database item.
 */
namespace Integration.Concepts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Extensions;

    public static class LinkedItemBase
    {
        public static ILinkedItem<TExternaItem, TDbItem> Create<TExternaItem, TDbItem>(TExternaItem externalItem, TDbItem dbItem)
        {
            // State is left at the enum's default value.
            return new LinkedItemBase<TExternaItem, TDbItem>
            {
                ExternalElement = externalItem,
                GaltenixItem = dbItem
            };
        }

        public static ILinkedItem<TExternalItem, TDbItem> Create<TExternalItem, TDbItem>(TExternalItem externalItem)
        {
            // With no database item, the link is marked OnlyExternal.
            return new LinkedItemBase<TExternalItem, TDbItem>
            {
                ExternalElement = externalItem,
                State = LinkedItemStates.OnlyExternal
            };
        }

        public static ILinkedItem<TExternalItem, TDbItem> Create<TExternalItem, TDbItem>(IEnumerable<TExternalItem> externalItems, TDbItem dbItem)
        {
            var asList = externalItems.AsList();

            switch (asList.Count)
            {
                // Zero items throw, and one item goes through the single-item overload. With two
                // or more, only the first is stored, as ExternalElement, and State keeps its
                // default.
                case 0:
                    throw new ArgumentException("Cannot select zero external items");
                case 1:
                    return Create(asList.Single(), dbItem);
            }

            return new LinkedItemBase<TExternalItem, TDbItem>
            {
                ExternalElement = asList.First(),
                GaltenixItem = dbItem
            };
        }
    }
}
