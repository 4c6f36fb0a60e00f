/*
 * Static registry that maps view model types to entity types, with a reverse lookup from an entity
 * type to its view model. ViewModelMappings is a read-only wrapper over the internal dictionary,
 * so later additions show through it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop.Common.ViewModels
{
    public static class ViewModelMapper
    {
        static ViewModelMapper()
        {
            // Static field initializers run before this body, so the wrapped dictionary already
            // exists.
            ViewModelMappings = new ReadOnlyDictionary<Type, Type>(InternalViewModelMappings);
        }

        private static readonly Dictionary<Type, Type> InternalViewModelMappings = new Dictionary<Type, Type>();
        
        public static IReadOnlyDictionary<Type, Type> ViewModelMappings { get; }

        public static void AddViewModelTypeMapping(Type viewModelType, Type entityType)
        {
            // Registering the same view model type twice throws ArgumentException.
            InternalViewModelMappings.Add(viewModelType, entityType);
        }

        public static Type GetViewModelType(Type itemType)
        {
            if (itemType == null)
                return null;
            // If several view models map to one entity type, the first one enumerated wins. No
            // match gives null.
            return ViewModelMappings.Where(x => x.Value == itemType).Select(x => x.Key).FirstOrDefault();
        }
    }
}
