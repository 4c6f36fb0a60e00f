/*
 * Finds the entity type behind a type. It walks up from the given type to the first generic type
 * in its chain of base types. It then returns that type's first generic argument whose base types
 * include DbParametricItem, or null.
 */
using System;
using System.Linq;
using Ninject.Infrastructure.Language;

namespace Desktop.Common.Extensions
{
    public static class NinjectGenericTypeHelper
    {
        public static Type GetEntityType(this Type listType)
        {
            return GetDomainEntityTypeFromGenericTypeArgs(GetFirstBaseTypeWithGenericArgs(listType));
        }

        private static Type GetDomainEntityTypeFromGenericTypeArgs(Type viewModelType)
        {
            if (viewModelType == null)
                return null;

            return viewModelType
                .GetGenericArguments()
                .FirstOrDefault(argumentType => argumentType
                    .GetAllBaseTypes()
                    .Contains(typeof(Infrastructure.ORM.DbParametricItem)));
        }

        private static Type GetFirstBaseTypeWithGenericArgs(Type viewModelType)
        {
            // The loop starts with the type itself, so a generic type passed in is used directly;
            // the result is null when no generic type is found.
            while (viewModelType != null && !viewModelType.IsGenericType)
                viewModelType = viewModelType.BaseType;

            return viewModelType;
        }
    }
}
