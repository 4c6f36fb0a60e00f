/*
 * Holds the state and rules that every search shares: an id, the entity type, the saved filter
 * definition, and the factories that build filters and new searches. Name, IsNew and Shared read
 * through to the definition. Subclasses supply the accepted entity types, copying and filter
 * building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;

namespace Domain.Services.Filter
{
    public abstract class SearchBase : ISearch
    {
        private readonly FilterDefinition filterDefinition;

        protected SearchBase(int id, Type applicableToEntity, FilterDefinition filterDefinition,
            IFilterFactory filterFactory, ISearchFactory searchFactory, bool modifiedDuringLoading = false)
        {
            Id = id;
            ApplicableToEntity = applicableToEntity;
            this.filterDefinition = filterDefinition;
            FilterFactory = filterFactory;
            SearchFactory = searchFactory;
            ModifiedDuringLoading = modifiedDuringLoading;
        }

        public abstract IEnumerable<EntityTypeWithName> OptionalEntityTypes { get; }

        public Type ApplicableToEntity { get; }

        public int Id { get; set; }

        public bool IsNew => filterDefinition.IsNew;

        public string Name => filterDefinition.Name;

        public bool Shared => filterDefinition.Shared;

        public bool ModifiedDuringLoading { get; }

        public FilterDefinition FilterDefinition => filterDefinition;

        public IFilterFactory FilterFactory { get; set; }

        public ISearchFactory SearchFactory { get; }

        /// <summary>
        /// Admins may edit any search. Anyone else must be the definition's owner, with a Username
        /// equal to userName, so a definition without a user is editable only by admins.
        /// </summary>
        public bool CanEdit(string userName, IUserPermission userPermission)
        {
            if (userPermission.IsAdmin)
                return true;

            if (filterDefinition.User == null)
                return false;

            return filterDefinition.User.Username == userName;
        }

        public virtual bool CanViewInEditor()
        {
            return true;
        }

        /// <summary>
        /// Matches by Type equality against the subclass list, so a derived type is not treated as
        /// its base.
        /// </summary>
        public bool IsApplicableTo(Type entityType)
        {
            return OptionalEntityTypes.Select(et => et.EntityType).Contains(entityType);
        }

        public abstract ISearch Copy(IUserInfo user);

        public abstract DbFilter GetFilterFor(Type entityType);

        /// <summary>
        /// The copy takes over the name, entity type, serialized definition and sharing flag, but
        /// its owner becomes the given user, so CanEdit lets that user edit it. IsNew and any other
        /// member not set here keep whatever a new FilterDefinition starts with.
        /// </summary>
        protected FilterDefinition CopyFilterDefinition(IUserInfo user)
        {
            return new FilterDefinition
            {
                Name = filterDefinition.Name,
                EntityType = filterDefinition.EntityType,
                EntityTypeName = filterDefinition.EntityTypeName,
                Definition = filterDefinition.Definition,
                Shared = filterDefinition.Shared,
                User =
                    new GaltenixUser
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
