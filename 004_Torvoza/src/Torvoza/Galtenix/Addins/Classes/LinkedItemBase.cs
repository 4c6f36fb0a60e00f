/*
 * Pairs a database item with external items, either one or a list, and holds a link state plus a
 * display label taken from that state. The two external-side properties exclude each other: once
 * one holds a non-null value, the other's setter throws. The list can be assigned only while State
 * is one of the two one-to-many states, so callers must set State before ExternalElements.
 */
using System;
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class LinkedItemBase<TExternalItem, TDbItem> : ILinkedItem<TExternalItem, TDbItem>, ILinkedGaltenixItem<TDbItem>, ILinkedToExternalItem<TExternalItem>
        where TExternalItem : class, IReadOnlyExternalItem
        where TDbItem : class
    {
        private IList<TExternalItem> externalElements;
        private TExternalItem externalElement;

        public TDbItem GaltenixItem { get; set; }

        public TExternalItem ExternalElement
        {
            get
            {
                return this.externalElement;
            }
            set
            {
                // Only the other property is checked, so ExternalElement can be reassigned freely,
                // and setting it back to null is what reopens ExternalElements. Even assigning
                // null here throws while ExternalElements is non-null.
                if (this.ExternalElements != null)
                {
                    throw new InvalidOperationException("You can't use both ExternalElement and ExternalElements at the same time");
                }
                this.externalElement = value;
            }
        }

        public IList<TExternalItem> ExternalElements
        {
            get
            {
                return this.externalElements;
            }
            set
            {
                // This runs before the state test, so when both conditions fail, the
                // mutual-exclusion message is the one thrown.
                if (this.ExternalElement != null)
                {
                    throw new InvalidOperationException("You can't use both ExternalElement and ExternalElements at the same time");
                }

                // State is tested only at assignment. Changing State afterwards leaves the stored
                // list in place, and assigning null here also needs a one-to-many state.
                if (this.State != LinkedItemStates.LinkedOneToMany && this.State != LinkedItemStates.MatchedOneToMany)
                {
                    throw new InvalidOperationException("ExternalElements can only be used with LinkedOneToMany");
                }

                this.externalElements = value;
            }
        }

        /// <summary>
        /// No setter here checks the external properties, so State can move to a one-to-one state
        /// while a list is still held.
        /// </summary>
        public LinkedItemStates State { get; set; }

        public string StateLabel
        {
            get
            {
                // Several states share a label, such as OnlyGaltenix and OnlyExternal, so the
                // label cannot be mapped back to a State. Any unlisted value gives "NA".
                switch (this.State)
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
                        return "Missing the key parameter";
                    default:
                        return "NA";
                }
            }
        }
    }
}
