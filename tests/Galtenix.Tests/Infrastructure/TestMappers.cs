/*
 * Points the ORM's mapper lookup at DataTypeRowMapper plus every concrete mapper type in two
 * assemblies: the one holding Domain.Room and the one holding AttributeConfigurationMapper.
 */
using System;
using System.Linq;
using Infrastructure.ORM;

namespace Galtenix.Tests.Infrastructure
{
    /// <summary>
    /// The ORM finds its mappers once per process: the test mapper, the domain's and the add-ins' configuration mappers (046).
    /// </summary>
    internal static class TestMappers
    {
        public static void Register()
        {
            // The lambda is only stored here; the assemblies are scanned and the array built each
            // time GetTypes is invoked.
            DbItemMapperManager.GetTypes = () => new[] { typeof(DataTypeRowMapper) }
                .Concat(typeof(global::Domain.Room).Assembly.GetTypes().Where(IsMapper))
                .Concat(typeof(global::Integration.Concepts.Configurations.AttributeConfigurationMapper).Assembly.GetTypes().Where(IsMapper))
                .ToArray();
        }

        private static bool IsMapper(Type type)
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition)
                return false;
            // Walks the whole base chain, so a class deriving from a subclass of
            // DbItemMapper<Room> still counts.
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(DbItemMapper<>))
                    return true;
            }
            return false;
        }
    }
}
