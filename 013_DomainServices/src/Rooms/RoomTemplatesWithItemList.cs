/*
 * Loads room templates that can be offered for one equipment list type. It builds a filter on
 * TemplateType null, or on TemplateType "E" together with the given EquipmentListTypeId. The
 * results are ordered by TemplateType, so null types sort before "E" under LINQ's default string
 * ordering.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Rooms
{
    public class RoomTemplatesWithItemList : IRoomTemplatesWithItemList
    {
        private const string ItemListTemplate = "E";

        private readonly IDbItemMapper<RoomTemplate> roomTemplateMapper;

        private readonly IDbItemBuilder<RoomTemplate> roomTemplateBuilder;

        public RoomTemplatesWithItemList(IDbItemMapper<RoomTemplate> roomTemplateMapper, IDbItemBuilder<RoomTemplate> roomTemplateBuilder)
        {
            this.roomTemplateMapper = roomTemplateMapper;

            this.roomTemplateBuilder = roomTemplateBuilder;
        }

        public IEnumerable<RoomTemplate> GetAllWithItemList(int equipmentListTypeId)
        {
            return roomTemplateBuilder.GetItems(
                    new DbFilter(new DbFilterAttribute(roomTemplateMapper.GetProperty(x => x.TemplateType), null))
                        .Or(new DbFilter(new DbFilterAttribute(roomTemplateMapper.GetProperty(x => x.TemplateType), ItemListTemplate))
                            .And(new DbFilter(new DbFilterAttribute(roomTemplateMapper.GetProperty(x => x.EquipmentListTypeId), equipmentListTypeId))))).OrderBy(x => x.TemplateType);
        }
    }
}
