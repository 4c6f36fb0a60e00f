/*
 * Builds the configuration for a tree-and-list room picker in which room levels form the tree and
 * rooms are the selectable items. Rooms are limited to those whose status column for the given
 * equipment list type is Installation or NotInstalled, both in the text filter query and when a
 * level's rooms are loaded. The injected executer and project are handed to the parameters object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Desktop.Common.Search;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;

namespace SYVARO.Finishes.Copy
{
    public class SelectMultipleRoomsDialogParameterFactory : ISelectRoomDialogParameterFactory
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public SelectMultipleRoomsDialogParameterFactory(ISqlExecuter executer, IProject project)
        {
            this.executer = executer;
            this.project = project;
        }

        public TreeListSelectionDialogParameters<RoomLevel, Room> BuildSearchAndTreeViewParameters(int equipmentListTypeId)
        {
            return GetRoomParams(equipmentListTypeId);
        }

        private TreeListSelectionDialogParameters<RoomLevel, Room> GetRoomParams(int equipmentListTypeId)
        {
            var roomMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>();
            var allPropertyAttributeNames = roomMapper.GetAllDbProperties();
            // Finds the status column for this list type by its string id; for example, id 4 gives
            // "equipment_status_code_4". First throws InvalidOperationException if the mapper has
            // no such property.
            var listTypeStatusDef = allPropertyAttributeNames.First(d => d.StringId.Equals(string.Format("equipment_status_code_{0}", equipmentListTypeId)));

            var roomsParameters = new TreeListSelectionDialogParameters<RoomLevel, Room>(executer, project);

            // Levels are shown as "Number - Name", for example "2 - Second floor". They are
            // searched by a lower-cased substring of Name only and nested through ParentId, and
            // levels without a ParentId form the root.
            roomsParameters.Parents
                .WithDescription(x => StringExtensions.FormatWith("{0} - {1}", x.Number, x.Name))
                .SearchBy((x, searchTerm) => x.Name.ToLower().Contains(searchTerm.ToLower()))
                .RootName(Language.GetLang("LANG_ROOMLEVEL"))
                .RootLevelSelector(x => !x.ParentId.HasValue)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x=>x.Number)
                .BoldWhen(x => x.Id > 0);

            // Rooms are described and searched by FunctionNumberAndName, lower-cased on both
            // sides, and are sorted by RoomFunctionNumber.
            roomsParameters.Children
            .WithDescription(x => x.FunctionNumberAndName)
            .SearchBy((x, searchTerm) =>
                    x.FunctionNumberAndName.ToLower().Contains(searchTerm.ToLower()))
            .SortBy(x => x.RoomFunctionNumber)
            .DefaultColumns(cb =>
            {
                cb.SetDefaultColumn(x => x.RoomFunctionNumber);
                cb.SetDefaultColumn(x => x.Name);
                cb.SetDefaultColumn(x => x.Number);
            })
            .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
            {
                // ILIKE is a case-insensitive LIKE, and the % on both sides makes each text
                // condition a substring match, so the term "12" matches the function number
                // "A12B". The three text conditions are chained with Or, and the chain then calls
                // And with the two allowed status values.
                var filter = new DbFilter(
                    new DbFilterAttribute(roomMapper.GetDbProperty<Room, string>(x => x.RoomFunctionNumber), "ILIKE", "%" + searchTerm + "%"))
                    .Or(new DbFilter(
                        new DbFilterAttribute(roomMapper.GetDbProperty<Room, string>(x => x.Name), "ILIKE", "%" + searchTerm + "%")))
                    .Or(new DbFilterAttribute
                        (roomMapper.GetDbProperty<Room, string>(x => x.Number), "ILIKE", "%" + searchTerm + "%"))
                    .And(new DbFilter(
                        new DbFilterAttribute(listTypeStatusDef, "=", EquipmentStatus.Installation))
                        .Or(new DbFilter(
                            new DbFilterAttribute(listTypeStatusDef, "=", EquipmentStatus.NotInstalled))));

                // Loads only the requested attributes, ordered by the sort descriptions converted
                // to an order-by collection.
                var query = DbItemMapperBuilder.Create<Room>().GetItems(attributesToLoad, filter, 0, 0, sortDescription.ToOrderByCollection());
                return query;
        });

            roomsParameters.Children.LimitTo(new List<Room>());
            // For a given level, loads the rooms on that level whose status for this list type is
            // one of the same two values used in the text filter.
            roomsParameters.Leaves(x =>
            {
                var filter =
                    DbFilter.For<Room>(f => f.Where(r => r.RoomLevel).IsEqualTo(x))
                    .And(DbFilter.In(listTypeStatusDef, new[] { EquipmentStatus.Installation, EquipmentStatus.NotInstalled }));
                var list = new DbItemMapperBuilder<Room>().Filter(filter).Get().ToList();
                return list;
            });

            roomsParameters.NoSearch();

            return roomsParameters;
        }
    }
}
