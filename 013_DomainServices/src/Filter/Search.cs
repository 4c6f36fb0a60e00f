/*
 * Base class for saved searches. Name, shared flag and new state are all read from a wrapped
 * FilterDefinition. Subclasses supply the entity types they can filter, the database filter for a
 * type, and copying. The base class handles edit permission and builds a copied definition owned
 * by another user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;

namespace Domain.Services.Filter
{
    public abstract class Search : ISearch
    {
        private readonly FilterDefinition filterDefinition;
        public Type ApplicableToEntity { get; }
        public int Id { get; set; }

        public bool IsNew => filterDefinition.IsNew;

        public string Name => filterDefinition.Name;

        public bool Shared => filterDefinition.Shared;

        public bool ModifiedDuringLoading { get; }
        public FilterDefinition FilterDefinition => filterDefinition;

        public IFilterFactory FilterFactory { get; set; }

        public bool CanEdit(IUser user)
        {
            // Admins can edit any search. Everyone else needs an owner whose username equals
            // theirs by an exact, case-sensitive match. Searches with no owner can only be edited
            // by admins.
            if (user.IsAdmin) { return true; }
            return filterDefinition.User != null && filterDefinition.User.Username.Equals(user.UserName);
        }

        public virtual bool CanViewInEditor() => true;

        public bool IsApplicableTo(Type entityType)
        {
            // Applicability is checked against OptionalEntityTypes, not against
            // ApplicableToEntity.
            return OptionalEntityTypes.Contains(entityType);
        }

        public abstract IEnumerable<Type> OptionalEntityTypes { get; }

        protected Search(int id, Type applicableToEntity, FilterDefinition filterDefinition, IFilterFactory filterFactory, bool modifiedDuringLoading = false)
        {
            Id = id;
            ApplicableToEntity = applicableToEntity;
            this.filterDefinition = filterDefinition;
            FilterFactory = filterFactory;
            ModifiedDuringLoading = modifiedDuringLoading;
        }

        public abstract ISearch Copy(IUser user);

        public abstract DbFilter GetFilterFor(Type entityType);

        /// <summary>
        /// The copy keeps the name, entity type, definition text and shared flag, but takes the
        /// given user as owner. That user can then edit it without being an admin.
        /// </summary>
        protected FilterDefinition CopyFilterDefinition(IUser user)
        {
            return new FilterDefinition
            {
                Name = filterDefinition.Name,
                EntityType = filterDefinition.EntityType,
                EntityTypeName = filterDefinition.EntityTypeName,
                Definition = filterDefinition.Definition,
                Shared = filterDefinition.Shared,
                User = new GaltenixUser
                {
                    Username = user.UserName,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Email = user.Email
                }
            };
        }
    }
}
