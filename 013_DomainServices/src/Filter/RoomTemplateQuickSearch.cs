/*
 * Quick search over room templates. Filters come straight from the filter factory for whatever
 * type is asked, the search is hidden from the editor, and ConvertFromQuickSearch pulls the
 * room-template parts into a new composite factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
    public class RoomTemplateQuickSearch : SearchBase, IQuickSearch
    {
        public RoomTemplateQuickSearch(int id, FilterDefinition filterDefinition, IFilterFactory filterFactory,
            ISearchFactory searchFactory, bool modifiedDuringLoading = false)
            : base(id, typeof (RoomTemplate), filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
        {
        }

        public override IEnumerable<EntityTypeWithName> OptionalEntityTypes
        {
            get
            {
                return new List<EntityTypeWithName>
                {
                    new EntityTypeWithName(typeof (RoomTemplate), Language.GetLang("LANG_MORE_OPTIONS"))
                };
            }
        }

        public override bool CanViewInEditor()
        {
            return false;
        }

        /// <summary>
        /// Requires FilterFactory to be a CompositeDbFilterFactory, otherwise the cast throws. Only
        /// direct sub-factories that are DbFilterFactory for RoomTemplate are kept, and they are
        /// regrouped with the and-group flag set to false.
        /// </summary>
        public IFilterFactory ConvertFromQuickSearch()
        {
            return new CompositeDbFilterFactory(
                ((CompositeDbFilterFactory) FilterFactory).SubFactories.Where(
                    sf => sf is DbFilterFactory && ((DbFilterFactory) sf).EntityType == typeof (RoomTemplate)).ToList(),
                false);
        }

        public override ISearch Copy(IUserInfo user)
        {
            FilterDefinition clonedDefinition = CopyFilterDefinition(user);
            IFilterFactory filterFactory = FilterFactory.Copy();
            return SearchFactory.CreateQuickSearch(typeof (RoomTemplate), clonedDefinition, filterFactory,
                ModifiedDuringLoading);
        }

        /// <summary>
        /// Unlike RoomTemplateSearch, no check against OptionalEntityTypes is made; the factory
        /// alone decides what to return for the type.
        /// </summary>
        public override DbFilter GetFilterFor(Type entityType)
        {
            return FilterFactory.GetFilterFor(entityType);
        }
    }
}
