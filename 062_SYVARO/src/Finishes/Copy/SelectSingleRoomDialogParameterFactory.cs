/*
 * Configures the tree-and-search dialog for picking one room under a given equipment list type.
 * Room levels form the tree: the roots are levels without a parent, and children are linked by
 * ParentId. Rooms are the selectable items. A text search queries rooms from the database together
 * with their status for that list type, while choosing a level loads that level's rooms.
 */
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix;
using Torvoza.Galtenix.ORM;
using Desktop.Common.Search;
using Infrastructure.Extensions;
using Language = Torvoza.Galtenix.Language;


namespace SYVARO.Finishes.Copy
{
    public class SelectSingleRoomDialogParameterFactory : ISelectRoomDialogParameterFactory
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public SelectSingleRoomDialogParameterFactory(ISqlExecuter executer, IProject project)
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
            // Finds the Room property whose StringId equals equipment_status_code_ followed by the
            // list type id, so id 7 gives equipment_status_code_7. First throws when there is no
            // such property, so the failure happens before any dialog is built.
            var listTypeStatusDef = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>()
                .GetAllDbProperties()
                .First(d => d.StringId.Equals(string.Format("equipment_status_code_{0}", equipmentListTypeId)));

            var parameters = new TreeListSelectionDialogParameters<RoomLevel, Room>(executer, project);
            // Levels are shown as "Number - Name", matched case-insensitively on name only, sorted
            // by Number, and drawn bold when their Id is positive.
            parameters.Parents
                .WithDescription(x => "{0} - {1}".FormatWith(x.Number, x.Name))
                .SearchBy((x, searchTerm) => x.Name.ToLower().Contains(searchTerm.ToLower()))
                .RootName(Language.Language.GetLang("LANG_ROOMLEVEL"))
                .RootLevelSelector(x => !x.ParentId.HasValue)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x => x.Number)
                .BoldWhen(x => x.Id > 0);

            // Rooms are described and matched by FunctionNumberAndName and sorted by function
            // number. Function number, name and number are the default columns.
            parameters.Children
                .WithDescription(x => x.FunctionNumberAndName)
                .SearchBy((x, searchTerm) => x.FunctionNumberAndName.ToLower().Contains(searchTerm.ToLower()))
                .SortBy(x => x.RoomFunctionNumber)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(x => x.RoomFunctionNumber);
                    cb.SetDefaultColumn(x => x.Name);
                    cb.SetDefaultColumn(x => x.Number);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                {
                    // Wraps the term in % for a case-insensitive ILIKE substring match on function
                    // number, name or number. This is combined through And with a condition
                    // listing Unchecked, InProgress and Checked on this list type's status column.
                    var dbFilter = new DbFilter(new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>().GetDbProperty(x => x.RoomFunctionNumber), "ILIKE", "%" + searchTerm + "%"))
                        .Or(new DbFilter(new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>().GetDbProperty(x => x.Name), "ILIKE", "%" + searchTerm + "%")))
                        .Or(new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>().GetDbProperty(x => x.Number), "ILIKE", "%" + searchTerm + "%"))
                        .And(new DbFilter(new DbFilterAttribute(listTypeStatusDef, "=", EquipmentStatus.Unchecked))
                            .Or(new DbFilter(new DbFilterAttribute(listTypeStatusDef, "=", EquipmentStatus.InProgress)))
                            .Or(new DbFilter(new DbFilterAttribute(listTypeStatusDef, "=", EquipmentStatus.Checked)))
                        );

                    // The result order follows the dialog's current sort description.
                    return DbItemMapperBuilder.Create<Room>()
                        .GetItems(attributesToLoad, dbFilter, 0, 0, sortDescription.ToOrderByCollection());
                });
            parameters.Children.LimitTo(new System.Collections.Generic.List<Room>());

            // Selecting a level loads the rooms whose RoomLevel equals that level. This per-level
            // list has no search.
            parameters.Leaves(x =>
            {
                return DbItemMapperBuilder.Create<Room>()
                    .GetItems(f => f.Where<RoomLevel>(r => r.RoomLevel).IsEqualTo(x));
            })
            .NoSearch();

            return parameters;
        }
    }
}
