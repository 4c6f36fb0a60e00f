/*
 * Yields items for an option and key attribute. Because of out variance, a provider of derived
 * items can stand in for one of IExternalItem.
 */
using System;
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Classes {
    public interface IModelMethodsProvider<out TExternalItem> where TExternalItem : IExternalItem {
        IEnumerable<TExternalItem> GetModelItems( IConvertible option, IExternalAttributeDefinition keyAttribute );
    }
}
