/*
 * Holds one link between a database item and either one external item or, for one-to-many states,
 * a list of them. The two external slots exclude each other: each setter throws if the other slot
 * is already set. ExternalElements also requires a one-to-many State, so State must be assigned
 * first; in an object initializer, that means writing State before ExternalElements.
 * AllExternalItems gives one view over whichever slot is filled.
 */
namespace Integration.Concepts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class LinkedItemBase<TExternalItem, TDbItem> : ILinkedItem<TExternalItem, TDbItem>
    {
        private TExternalItem externalElement;
        private IList<TExternalItem> externalElements;

        public TDbItem GaltenixItem { get; set; }

        public TExternalItem ExternalElement
        {
            get
            {
                return externalElement;
            }
            set
            {
                // This setter runs only while ExternalElements is null, either never set or set to
                // null.
                if (ExternalElements != null)
                    throw new InvalidOperationException("You can't use both ExternalElement and ExternalElements at the same time");

                externalElement = value;
            }
        }

        public IEnumerable<TExternalItem> ExternalElements
        {
            get => externalElements;
            set
            {
                // A default value counts as unset, so for a value type such as int, an element
                // equal to 0 would not block this setter.
                if (!Equals(ExternalElement, default(TExternalItem)))
                    throw new InvalidOperationException("You can't use both ExternalElement and ExternalElements at the same time");

                // With State still at its default, as right after construction, this throws.
                // Matcher sets State in the initializer and assigns the list afterwards.
                if (State != LinkedItemStates.LinkedOneToMany && State != LinkedItemStates.MatchedOneToMany)
                    throw new InvalidOperationException("ExternalElements can only be used with LinkedOneToMany");

                // A value that is already an IList is kept as the same list object. Any other
                // sequence is copied with ToList, and null stays null.
                externalElements = value as IList<TExternalItem> ?? value?.ToList();
            }
        }

        public IEnumerable<TExternalItem> AllExternalItems
        {
            get
            {
                // The list takes precedence over the single element. The single and empty cases
                // return a new list on each call, so changes to it do not affect the link.
                if (externalElements != null)
                    return externalElements;

                if (!Equals(externalElement, default(TExternalItem)))
                    return new List<TExternalItem> { externalElement };

                return new List<TExternalItem>();
            }
        }

        public LinkedItemStates State { get; set; }

        public string StateLabel
        {
            get
            {
                // Fixed English labels. Several states share a text, and any state not listed
                // shows "NA".
                switch (State)
                {
                    case LinkedItemStates.Linked:
                        return "Linked";
                    case LinkedItemStates.LinkedOneToMany:
                        return "Linked - one to many";
                    case LinkedItemStates.Matched:
                        return "Matched";
                    case LinkedItemStates.MatchedOneToMany:
                        return "Matched - one to many";
                    case LinkedItemStates.MatchedToBeCreated:
                        return "Will be created in galteNix";
                    case LinkedItemStates.OnlyGaltenix:
                        return "No matching key value found";
                    case LinkedItemStates.OnlyExternal:
                        return "No matching key value found";
                    case LinkedItemStates.DuplicateExternal:
                        return "Duplicate key value";
                    case LinkedItemStates.DuplicateGaltenix:
                        return "Duplicate key value";
                    case LinkedItemStates.NotLinkedGaltenix:
                        return "Not linked";
                    case LinkedItemStates.NotLinkedExternal:
                        return "Not linked";
                    case LinkedItemStates.InvalidKeyGaltenix:
                        return "Invalid ID/KEY";
                    case LinkedItemStates.InvalidKeyExternal:
                        return "Invalid ID/KEY";
                    case LinkedItemStates.ExternalKeyParamNotDefined:
                    case LinkedItemStates.KeyParameterReadOnlyGaltenix:
                    case LinkedItemStates.MissingKeyParameterGaltenix:
                    case LinkedItemStates.KeyParameterReadOnlyExternalApplication:
                    case LinkedItemStates.MissingKeyParameterExternalApplication:
                        return "Missing the key parameter";
                    default:
                        return "NA";
                }
            }
        }
    }
}
