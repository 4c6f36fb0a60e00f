/*
 * Loads room templates from the database that either have no TemplateType or are item-list
 * templates for the given equipment list type, and returns them ordered by TemplateType.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace SYVARO.Finishes.SelectRoomTemplate
{
    public class RoomTemplatesWithItemList : IRoomTemplatesWithItemList
    {
        private const string ItemListTemplate = "E";

        public IEnumerable<RoomTemplate> GetAllWithItemList(int equipmentListTypeId)
        {
            var mapper = DbItemMapperManager.GetInstance<RoomTemplate>();

            // The And binds only to the ItemListTemplate filter, so the filter reads "type is null
            // OR (type is ItemListTemplate AND list type matches)"; templates with no type come
            // back for every equipment list type.
            var templates = Torvoza.Galtenix.ORM.DbItemMapperBuilder.Create<RoomTemplate>()
                .GetItems(new DbFilter(new DbFilterAttribute(mapper.GetProperty<string>(x => x.TemplateType), null))
                    .Or(new DbFilter(new DbFilterAttribute(mapper.GetProperty<string>(x => x.TemplateType), ItemListTemplate))
                        .And(new DbFilter(new DbFilterAttribute(mapper.GetProperty<int>(x => x.EquipmentListTypeId), equipmentListTypeId))))
                    );

            // The default string comparer sorts null before any other string, so the templates
            // with no type come first.
            return templates.OrderBy(x => x.TemplateType);
        }
    }
}
