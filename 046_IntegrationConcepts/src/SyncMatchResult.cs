/*
 * Collects the outcome of a match run as Matcher fills it: linked pairs, and for each side the
 * items left unmatched, the items with duplicate keys and the items with an empty key. Every list
 * is created in the constructor and is never null. The combined properties build a new list on
 * each read, so adding to them does not change the result.
 */
namespace Integration.Concepts
{
    using System.Collections.Generic;
    using System.Linq;

    public sealed class SyncMatchResult<TExternalElement, TParametricItem>
    {
        public SyncMatchResult()
        {
            Linked = new List<LinkedItemBase<TExternalElement, TParametricItem>>();
            OnlyGaltenix = new List<TParametricItem>();
            DuplicateGaltenix = new List<TParametricItem>();
            OnlyExternalApplication = new List<TExternalElement>();
            DuplicateExternalApplication = new List<TExternalElement>();
            EmptyKeyParameterItemsGaltenix = new List<TParametricItem>();
            EmptyKeyParameterItemsExternalApplication = new List<TExternalElement>();
            MissingKeyParameterItemsExternalApplication = new List<TExternalElement>();
        }

        public List<TParametricItem> AllOnlyGaltenix
        {
            get
            {
                var items = new List<TParametricItem>();

                items.AddRange(OnlyGaltenix);
                items.AddRange(DuplicateGaltenix);
                items.AddRange(EmptyKeyParameterItemsGaltenix);

                return items;
            }
        }

        /// <summary>
        /// External items that lack the key parameter altogether, held in
        /// MissingKeyParameterItemsExternalApplication, are not part of this union.
        /// </summary>
        public List<TExternalElement> AllOnlyExternalApplication
        {
            get
            {
                var items = new List<TExternalElement>();

                items.AddRange(OnlyExternalApplication);
                items.AddRange(DuplicateExternalApplication);
                items.AddRange(EmptyKeyParameterItemsExternalApplication);

                return items;
            }
        }

        public List<TParametricItem> DuplicateGaltenix { get; }

        public List<TExternalElement> DuplicateExternalApplication { get; }

        public IEnumerable<TExternalElement> DuplicateExternalApplicationItems => DuplicateExternalApplication;

        public List<TParametricItem> EmptyKeyParameterItemsGaltenix { get; }

        public List<TExternalElement> EmptyKeyParameterItemsExternalApplication { get; }

        public List<LinkedItemBase<TExternalElement, TParametricItem>> Linked { get; }

        /// <summary>
        /// A one-to-many link counts each of its elements, and any other link counts as one.
        /// Example: one single link plus one link with three elements gives 4.
        /// </summary>
        public int LinkedCount => Linked.Sum(o => o.ExternalElements?.Count() ?? 1);

        public List<TExternalElement> MissingKeyParameterItemsExternalApplication { get; }

        public List<TParametricItem> OnlyGaltenix { get; }

        public List<TExternalElement> OnlyExternalApplication { get; }

        /// <summary>
        /// Unlike AllOnlyGaltenix, items with an empty key are left out.
        /// </summary>
        public List<TParametricItem> UnmatchedGaltenix
        {
            get
            {
                var items = new List<TParametricItem>();

                items.AddRange(OnlyGaltenix);
                items.AddRange(DuplicateGaltenix);

                return items;
            }
        }

        /// <summary>
        /// Equals is called on each link's GaltenixItem, so every link must hold a non-null item.
        /// The first link whose item equals the argument wins; otherwise the result is null.
        /// </summary>
        public LinkedItemBase<TExternalElement, TParametricItem> GetLinkedItem(TParametricItem item) => Linked.FirstOrDefault(i => i.GaltenixItem.Equals(item));

        public LinkedItemBase<TExternalElement, TParametricItem> GetLinkedItem(TExternalElement item)
        {
            // Links in the LinkedOneToMany state are searched through ExternalElements. Links in
            // any other state are compared on ExternalElement, which must then be non-null.
            return
                Linked.FirstOrDefault(
                    i => i.State != LinkedItemStates.LinkedOneToMany
                        ? i.ExternalElement.Equals(item)
                        : i.ExternalElements.Any(e => e.Equals(item))
                );
        }
    }
}
