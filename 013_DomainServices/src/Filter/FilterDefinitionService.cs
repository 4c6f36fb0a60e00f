/*
 * Loads, saves and deletes stored filter definitions through the SQL executer and limits access by
 * the current user. Administrators see every definition for an entity type and may save or delete
 * any of them. Other users see their own and shared definitions, may save new ones or their own,
 * and may delete only their own. After loading, each definition's type name is resolved to a Type
 * from the Domain assembly.
 */
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Domain.Services.Filter
{
    public sealed class FilterDefinitionService : IFilterDefinitionService
    {
        private readonly ISqlExecuter executer;
        private readonly string userName;
        private readonly IUserPermission userPermission;

        public FilterDefinitionService(ISqlExecuter executer, GetCurrentUserName user, IUserPermission userPermission)
        {
            this.executer = executer;
            // The delegate is invoked once here, not per call, so this instance stays tied to the
            // user current at construction.
            this.userName = user();
            this.userPermission = userPermission;
        }

        public IList<FilterDefinition> GetAllFilters(Type entityType)
        {
            var builder = DbItemBuilder<FilterDefinition>.CreateInternal(new FilterDefinitionMapper(), executer);

            if (userPermission.IsAdmin)
            {
                // Administrators get all definitions for the entity type, whatever their owner or
                // sharing flag.
                var definitions = 
                    builder
                        .Filter(f => f.Where(fd => fd.EntityTypeName).IsEqualTo(entityType.Name))
                        .Including(f => f.User)
                        .Get()
                        .ToList();

                SetEntityTypeFromString(definitions);
                return definitions;
            }

            // Load filter
            var nameFilter = DbFilter.For<FilterDefinition>(f => f.Where(fd => fd.User).IsEqualTo(userName))
                .Or(DbFilter.For<FilterDefinition>(f => f.Where(fd => fd.Shared).IsTrue()));

            // The resulting condition is EntityTypeName equals the type's name AND (User equals
            // the current user name OR Shared is true).
            var filter = DbFilter.For<FilterDefinition>(f => f.Where(fd => fd.EntityTypeName).IsEqualTo(entityType.Name))
                .And(nameFilter);

            var filterDefinitions = builder.Filter(filter).Including(f => f.User).Get().ToList();

            SetEntityTypeFromString(filterDefinitions);
            return filterDefinitions;
        }

        public bool SaveFilter(FilterDefinition definition)
        {
            if (!HasPermissionToSaveFilter(definition))
            {
                return false;
            }

            return new DbItemPersisterBase<FilterDefinition>(new FilterDefinitionMapper(), executer).Save(definition);
        }

        public bool DeleteFilter(FilterDefinition definition)
        {
            if (!HasPermissionToDeleteFilter(definition))
            {
                return false;
            }

            return new DbItemPersisterBase<FilterDefinition>(new FilterDefinitionMapper(), executer).Delete(definition);
        }

        /// <summary>
        /// Names are resolved as "Domain." plus EntityTypeName, so a definition for an entity named
        /// Order needs the type Domain.Order in the Domain assembly. A name that cannot be resolved
        /// is passed to ThrowIfNull with a message.
        /// </summary>
        private static void SetEntityTypeFromString(IEnumerable<FilterDefinition> definitions)
        {
            var assembly = Assembly.Load("Domain");
            foreach (var filterDefinition in definitions)
            {
                filterDefinition.EntityType = assembly.GetType($"Domain.{filterDefinition.EntityTypeName}");
                filterDefinition.EntityType.ThrowIfNull("Entity type could not be found");
            }
        }

        private bool HasPermissionToDeleteFilter(FilterDefinition definition)
        {
            if (userPermission.IsAdmin)
            {
                return true;
            }

            // A non-admin cannot delete a definition that has no user.
            return definition.User != null && userName == definition.User.Username;
        }

        private bool HasPermissionToSaveFilter(FilterDefinition definition)
        {
            if (userPermission.IsAdmin)
            {
                return true;
            }

            // Any user may save a new definition; ownership is checked only for existing ones, and
            // a non-admin cannot update one that has no user.
            if (definition.IsNew)
            {
                return true;
            }

            return definition.User != null && userName == definition.User.Username;
        }
    }
}
