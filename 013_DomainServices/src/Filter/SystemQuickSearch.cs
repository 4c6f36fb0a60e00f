/*
 * Quick search over System entities. Filters come straight from the filter factory, the search
 * stays out of the editor, and ConvertFromQuickSearch pulls the System parts into a new composite
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
    public class SystemQuickSearch : SearchBase, IQuickSearch
    {
        /// <summary>
        /// ApplicableToEntity is null for this search. IsApplicableTo still answers for System
        /// through OptionalEntityTypes, and Copy names the type directly.
        /// </summary>
        public SystemQuickSearch(int id, FilterDefinition filterDefinition, IFilterFactory filterFactory,
            ISearchFactory searchFactory, bool modifiedDuringLoading = false)
            : base(id, null, filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
        {
        }

        public override IEnumerable<EntityTypeWithName> OptionalEntityTypes
        {
            get
            {
                return new List<EntityTypeWithName>
                {
                    new EntityTypeWithName(typeof (System), Language.GetLang("LANG_MORE_OPTIONS"))
                };
            }
        }

        public override bool CanViewInEditor()
        {
            return false;
        }

        /// <summary>
        /// Needs FilterFactory to be a CompositeDbFilterFactory. Keeps only its direct
        /// DbFilterFactory parts for System and regroups them with the and-group flag false.
        /// </summary>
        public IFilterFactory ConvertFromQuickSearch()
        {
            return new CompositeDbFilterFactory(
                ((CompositeDbFilterFactory) FilterFactory).SubFactories.Where(
                    sf => sf is DbFilterFactory && ((DbFilterFactory) sf).EntityType == typeof (System)).ToList(),
                false);
        }

        public override ISearch Copy(IUserInfo user)
        {
            FilterDefinition clonedDefinition = CopyFilterDefinition(user);
            IFilterFactory filterFactory = FilterFactory.Copy();
            return SearchFactory.CreateQuickSearch(typeof (System), clonedDefinition, filterFactory, ModifiedDuringLoading);
        }

        public override DbFilter GetFilterFor(Type entityType)
        {
            return FilterFactory.GetFilterFor(entityType);
        }
    }
}
