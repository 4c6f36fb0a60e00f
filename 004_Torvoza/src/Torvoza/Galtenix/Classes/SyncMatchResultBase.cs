using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    ///  Object that contains the result of running a sync match between galteNix and Linked Application items.
    /// This is the result of the <see cref="SyncManagerBase{TSyncMatchResult,TLinkedItem,TExternalElement}.SyncMatch"/> method
    /// use e.g. to show the user what will happen and to do the actual link
    /// </summary>
    /// <typeparam name="TLinkedItem"></typeparam>
    /// <typeparam name="TExternalElement"></typeparam>
    public class SyncMatchResultBase<TLinkedItem, TExternalElement> where TLinkedItem : LinkedItemBase<TExternalElement> where TExternalElement : IExternalItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncMatchResultBase{TLinkedItem,TExternalElement}"/> class.
        /// </summary>
        public SyncMatchResultBase()
        {
            // Every list starts empty rather than null, so consumers can enumerate any category
            // without checks.
            Linked = new List<TLinkedItem>();
            OnlyGaltenix = new List<DbItem>();
            DuplicateGaltenix = new List<DbItem>();
            OnlyExternalApplication = new List<TExternalElement>();
            DuplicateExternalApplication = new List<TExternalElement>();
            EmptyKeyParameterItemsGaltenix = new List<DbItem>();
            EmptyKeyParameterItemsExternalApplication = new List<TExternalElement>();
            MissingKeyParameterItemsExternalApplication = new List<TExternalElement>();
        }
        /// <summary>
        /// A collection of galteNix items that are linked to one Element items. Linked items each hold a refeence to a galteNix item and a Element item
        /// </summary>
        public IList<TLinkedItem> Linked { get; private set; }
        
        /// <summary>
        /// Gets a total count of linked items. In the one to many scenario, multiple Element elements may be linked
        /// to the same galteNix item, and thus then linked items.count &lt; linkedCount
        /// </summary>
        /// <value>Linked Count</value>
        public int LinkedCount { get { return Linked.Sum(o => o.ExternalElements != null ? o.ExternalElements.Count : 1); }}

        /// <summary>
        ///  A collection of galteNix items that are only in galteNix (no corresponding Element unit)
        /// </summary>
        public IList<DbItem> OnlyGaltenix { get; private set; }
        
        /// <summary>
        /// A collection of galteNix items that are not linked because multiple galteNix items identified the same key as a Element unit (duplicates)
        /// </summary>
        public IList<DbItem> DuplicateGaltenix { get; private set; }
        
        /// <summary>
        ///   A collection of galteNix items that are not linked because they didnt have the key defined
        /// </summary>
        public IList<DbItem> EmptyKeyParameterItemsGaltenix { get; private set; }
        
        /// <summary>
        /// A collection of Element units that are not linked because they did not identify any galteNix items
        /// </summary>
        public IList<TExternalElement> OnlyExternalApplication { get; private set; }

        /// <summary>
        /// A collection of Element element that are not linked because multiple Element units identified the same key as a galteNix items (duplicates)
        /// </summary>
        public IList<TExternalElement> DuplicateExternalApplication { get; private set; }
        
        /// <summary>
        /// A collection of Element element that are not linked because they did not have the key defined
        /// </summary>
        public IList<TExternalElement> EmptyKeyParameterItemsExternalApplication { get; private set; }

        /// <summary>
        /// A collection of Element element that are not linked because they did not have the key defined
        /// </summary>
        public IList<TExternalElement> MissingKeyParameterItemsExternalApplication { get; private set; }

        /// <summary>
        /// A collection of Element element that are not linked because they did not have the key defined, did not identify galteNix item or was a duplicate
        /// </summary>
        public IList<TExternalElement> AllOnlyExternalApplication
        {
            get
            {
                // A new list is built on each access, so adding to it does not change the result.
                // MissingKeyParameterItemsExternalApplication is not included.
                List<TExternalElement> elements = new List<TExternalElement>();
                elements.AddRange(OnlyExternalApplication);
                elements.AddRange(DuplicateExternalApplication);
                elements.AddRange(EmptyKeyParameterItemsExternalApplication);

                return elements;
            }
        }
        
        /// <summary>
        /// A collection of galteNix items that are not linked because they did not have the key defined, could not identify Element elements or was duplicates
        /// </summary>
        /// <value>All only galtenix.</value>
        public IList<DbItem> AllOnlyGaltenix 
        {
            get
            {
                // A new list is built on each access and includes items with an empty key.
                List<DbItem> items = new List<DbItem>();
                items.AddRange(OnlyGaltenix);
                items.AddRange(DuplicateGaltenix);
                items.AddRange(EmptyKeyParameterItemsGaltenix);

                return items;
            }
        } // AllOnlyGaltenix

        /// <summary>
        /// Collection of galteNix items that are not linked, both because they did not have the key defined, could not identify Element elements or was duplicates
        /// </summary>
        /// <value>All unmatchede galteNix items.</value>
        public IList<DbItem> UnmatchedGaltenix
        {
            get
            {
                // Unlike AllOnlyGaltenix, this leaves out items with an empty key.
                List<DbItem> items = new List<DbItem>();
                items.AddRange(OnlyGaltenix);
                items.AddRange(DuplicateGaltenix);

                return items;
            }
        } // UnmatchedGaltenix
    } // SyncMatchResult
} // Torvoza.Galtenix.Classes
