/*
 * Pairs a database item with either one external item or, only in the one-to-many state, a list of
 * them, and records the link state with a display label. The two external properties exclude each
 * other: once one holds a non-null value, setting the other throws InvalidOperationException.
 * State must be LinkedOneToMany before ExternalElements is assigned, or that setter throws.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Classes
{
    public abstract class LinkedItemBase<T>
        where T:IExternalItem
    {

        IList<T> externalElements;

        T externalElement;

        public DbItem GaltenixItem
        {
            get; set;
        }

        public T ExternalElement
        {
            get
            {
                return externalElement;
            }
            set
            {
                // Setting ExternalElement fails once ExternalElements holds a list; assigning null
                // to ExternalElements first clears the way.
                if(ExternalElements != null)
                    throw new InvalidOperationException("You can't use both ExternalElement and ExternalElements at the same time");
                externalElement = value;
            }

        }

        public IList<T> ExternalElements
        {
            get
            {
                return externalElements;
            }
            set
            {
                if(ExternalElement != null)
                    throw new InvalidOperationException("You can't use both ExternalElement and ExternalElements at the same time");

                // Checked on every assignment, null included, so State must still be
                // LinkedOneToMany even to clear the list.
                if (State != LinkedItemStates.LinkedOneToMany)
                    throw new InvalidOperationException("ExternalElements can only be used with LinkedOneToMany");

                externalElements = value;
            }
        }
        public LinkedItemStates State
        {
            get;
            set;
        }
        public string StateLabel
        {
            get
            {
                // Several states share a label: both missing-match states, both duplicate states,
                // both not-linked states and both invalid-key states; any value not listed gives
                // NA.
                switch (State)
                {
                    case LinkedItemStates.Linked:
                        return "Linked";
                    case LinkedItemStates.LinkedOneToMany:
                        return "Linked - one to many";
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
