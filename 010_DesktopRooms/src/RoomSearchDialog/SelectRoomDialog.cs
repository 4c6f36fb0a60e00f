/*
 * Builds and opens a modal dialog for picking one room from a tree whose branches are room levels
 * and whose leaves are rooms. GetRoomParams configures the levels with descriptions, search and a
 * root rule. It configures rooms with default columns, sorting and a database text search, and
 * loads each level's rooms on demand. An optional room filter is ANDed into both the search and
 * the per-level query. RoomSingle takes those parameters, can restrict them to a given set of
 * rooms, and hands them with the callback to a single-selection view model shown modally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Search;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Preferences;
using Infrastructure.Data;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using System;
using Frontend.Controls.WPF.GridListView.Builders;

namespace Desktop.Rooms.RoomSearchDialog
{
    internal static class SelectRoomDialog
    {
        public static void RoomSingle(Window owner, System.Action<Room> callback, IUserPreferenceService preferenceService, ISqlExecuter sqlExecuter, IProject project, IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IListExporter listExporter, IDialogHelper dialogHelper, IEnumerable<Room> limitTo = null, DbFilter optionalRoomFilter = null)
        {
            var roomParam = GetRoomParams(sqlExecuter, project, optionalRoomFilter);

            // A null limitTo becomes an empty list, so LimitTo always receives a list; only a
            // non-empty restriction switches the dialog to list-only mode.
            var list = limitTo?.ToList() ?? new List<Room>();
            roomParam.Children.LimitTo(list);

            if (list.Any())
            {
                roomParam.ShowListOnly();
            }

            var roomDialog = new SearchSingleDialogViewModel<RoomLevel, Room>(new SearchSingleDialogView(owner), callback, roomParam, columnBuilderFactory, propertyMapperFactory, preferenceService, listExporter);
            dialogHelper.ShowModal(roomDialog.View, roomDialog);
        }

        internal static TreeListSelectionDialogParameters<RoomLevel, Room> GetRoomParams(ISqlExecuter sqlExecuter, IProject project, DbFilter optionalRoomFilter)
        {
            var roomParam = new TreeListSelectionDialogParameters<RoomLevel, Room>(sqlExecuter, project);
            // Levels display as "Number - Name", so number 2 and name "Ground floor" give "2 -
            // Ground floor". Top levels are those with no ParentId, and children are matched by
            // ParentId. Levels with a positive Id are drawn bold.
            roomParam.Parents.WithDescription(x => $"{x.Number} - {x.Name}")
                .SearchBy((x, searchTerm) => x.Name.Contains(searchTerm, StringComparison.CurrentCultureIgnoreCase))
                .RootName(Language.GetLang("LANG_CHOOSE_ROOM"))
                .RootLevelSelector(x => x.ParentId == null)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x => x.Number)
                .BoldWhen(x => x.Id > 0);

            roomParam.Children.WithDescription(x => x.FunctionNumberAndName)
                .SearchBy((x, searchTerm) => x.FunctionNumberAndName.Contains(searchTerm, StringComparison.CurrentCultureIgnoreCase))
                .SortBy(x => x.RoomFunctionNumber)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(x => x.RoomFunctionNumber);
                    cb.SetDefaultColumn(x => x.Name);
                    cb.SetDefaultColumn(x => x.Number);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                {
                    // The term is matched case-insensitively anywhere in the function number, name
                    // or number; searching "101" builds the pattern "%101%" for each of the three
                    // columns, joined by OR.
                    var searchFilter = new DbFilter(new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>().GetDbProperty(x => x.RoomFunctionNumber), "ILIKE", "%" + searchTerm + "%"))
                                .Or(new DbFilter(new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>().GetDbProperty(x => x.Name), "ILIKE", "%" + searchTerm + "%")))
                                .Or(new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>().GetDbProperty(x => x.Number), "ILIKE", "%" + searchTerm + "%"));
                    // The optional filter is ANDed after the whole OR chain, so it restricts every
                    // match instead of becoming one more alternative.
                    if (optionalRoomFilter != null)
                    {
                        searchFilter = searchFilter.And(optionalRoomFilter);
                    }
                    return DbItemBuilder<Room>.CreateInternal(new RoomMapper(), sqlExecuter).GetItems(attributesToLoad,
                            searchFilter, 0,
                            0, sortDescription.ToOrderByCollection());
                });
                        
            // RoomSingle calls LimitTo again afterwards with the caller's list.
            roomParam.Children.LimitTo(new List<Room>());

            // A level's rooms are queried from the database when that level is expanded, matched
            // by equality on RoomLevel and narrowed by the optional filter. Leaves have no search
            // of their own.
            roomParam.Leaves(x =>
                {
                    var dbFilter = DbFilter.For<Room>(f => f.Where(r => r.RoomLevel).IsEqualTo(x));
                    if(optionalRoomFilter != null)
                    {
                        dbFilter = dbFilter.And(optionalRoomFilter);
                    }
                    return DbItemBuilder<Room>.CreateInternal(DbItemMapperManager.GetInstance<Room>(), sqlExecuter).Filter(dbFilter).Get().ToList();
                })
                .NoSearch();

            return roomParam;
        }
    }
}
