/*
 * Holds a description function and a search function for a type, with defaults that subclasses can
 * replace through the protected setters. By default every value is described as "Item", and a
 * search returns null for any input.
 */
using System;

namespace Frontend.Controls.WPF.Lists
{
    public class TypeParameters<TType>
    {
        public TypeParameters()
        {
            this.DescriptionFunc = x => "Item";
            this.SearchFunc = (x, s) => null;
        }

        public Func<TType, string> DescriptionFunc { get; protected set; }
        public Func<TType, string, bool?> SearchFunc { get; protected set; }
    }
}
