/*
 * Builds the room filter conditions from cached reference data. Populate makes one relation
 * condition per room classification type and per room group type, each offering only that type's
 * cached entries. It adds a fixed status multi-select for each equipment list type that has a
 * matching room property. Each condition is registered under a property StringId and returned in
 * the order built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain.Services.FilterConditions.Providers
{
    /// <seealso cref="FilterGroupProviderBase{TEntity}" />
    /// <seealso cref="IPerspectiveFilterGroupProvider" />
    public class RoomFilterGroupProvider : FilterGroupProviderBase<Room>, IPerspectiveFilterGroupProvider
    {
        private readonly IItemCache cache;

        private readonly IItemPropertyMapper<Room> roomMapper;

        public RoomFilterGroupProvider( IItemCache cache, IItemPropertyMapper<Room> roomMapper )
        {
            this.cache = cache;
            this.roomMapper = roomMapper;
        }

        protected override IEnumerable<IFilterCondition> Populate()
        {
            var helper = new FilterConditionProviderHelper<Room>( roomMapper );
            var conditions = new List<IFilterCondition>();
            // Only classification types flagged as room classifications get a condition; each is
            // reached through an extra related mapper keyed by the type's id.
            foreach ( var classificationType in cache.Items<ClassificationType>().Where( t => t.IsRoomClassification ) )
            {
                var mapper = roomMapper.GetExtraRelatedMapper<ClassificationEntry>( classificationType.Id );

                // Values are read from the cache, shown as CodeAndName and limited to entries
                // whose ClassificationType equals the current type.
                var classificationEntryConditionFilter = helper
                    .GetRelationConditionFromCache( mapper, entry => entry.CodeAndName, cache, entry => entry.ClassificationType.Equals( classificationType ) )
                    .AllowEmptyValue();
                // The registration key is the StringId of the Code property on this type's related
                // mapper, so each classification type registers under its own key.
                RegisterCustomFilterCondition( mapper.GetProperty( x => x.Code ).StringId, classificationEntryConditionFilter );
                conditions.Add( classificationEntryConditionFilter );
            }

            // Every cached room group type gets a condition, with no flag check, keyed by the Name
            // property of its related mapper.
            foreach ( var roomGroupType in cache.Items<RoomGroupType>() )
            {
                var mapper = roomMapper.GetExtraRelatedMapper<RoomGroup>( roomGroupType.Id );
                var condition = helper.GetRelationConditionFromCache( mapper, entry => entry.Name, cache, entry => entry.GroupType.Equals( roomGroupType ) )
                    .AllowEmptyValue();
                RegisterCustomFilterCondition( mapper.GetProperty( x => x.Name ).StringId, condition );
                conditions.Add( condition );
            }

            foreach ( var equipmentListType in cache.Items<EquipmentListType>() )
            {
                var id = EquipmentListStatusShortHelper.FormatStringId( equipmentListType.Id );
                // The room property whose StringId equals the formatted id is looked up; if none
                // matches, or it has no db attribute, the ?. chain yields null and this equipment
                // list type is skipped.
                var statusAttr = roomMapper.GetAllProperties()
                    .Where( p => p.StringId == id )
                    .FirstOrDefault()?
                    .ToDbAttributes()
                    .FirstOrDefault();
                if ( statusAttr is not null )
                {
                    // The label is the list type's name, a colon, then the localized short status
                    // text; the callback returns four fixed EquipmentStatus options paired with
                    // localized captions and the strings "0" to "3".
                    var multiSelectCondition = new MultiSelectFilterCondition( statusAttr, equipmentListType.Name + ": " + Language.GetLang( "LANG_STATUS_SHORT" ), () =>
                    {
                        return new List<IMultiSelectFilterValue>
                        {
                            new MultiSelectFilterValue( EquipmentStatus.NotCreated, Language.GetLang( "LANG_STATUS_NOT_CREATED" ), "0" ),
                            new MultiSelectFilterValue( EquipmentStatus.CreatedUnique, Language.GetLang( "LANG_STATUS_UNIQUE" ), "1" ),
                            new MultiSelectFilterValue( EquipmentStatus.CreatedStandard, Language.GetLang( "LANG_STATUS_FROM_STANDARD" ), "2" ),
                            new MultiSelectFilterValue( EquipmentStatus.CreatedDerivedFromStandards, Language.GetLang( "LANG_DERIVED" ), "3" )
                        };
                    }, typeof( EquipmentStatus ) );

                    // Registered under the same formatted id used to find the status property.
                    RegisterCustomFilterCondition( id, multiSelectCondition );
                    conditions.Add( multiSelectCondition );
                }
            }

            return conditions;
        }
    }
}
