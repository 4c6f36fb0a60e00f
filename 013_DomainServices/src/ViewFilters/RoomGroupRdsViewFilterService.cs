/*
 * Builds one view filter per cached room group type, with elements from the room-group builder
 * matched by type name. It also rewrites a filter's stored rows in rfp_zone_view. Elements kept
 * from the old filter stay, other rows of that type are deleted, and new elements are inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Read;

namespace Domain.Services.ViewFilters
{
	public class RoomGroupRdsViewFilterService : IRoomGroupRdsViewFilterService
	{
		private readonly ISqlExecuter sqlExecuter;
		private readonly IItemCache itemCache;
		private readonly IDbItemBuilder<RoomGroupRdsViewFilterElement> builder;

		public RoomGroupRdsViewFilterService(
			ISqlExecuter sqlExecuter,
			IItemCache itemCache,
			IDbItemBuilder<RoomGroupRdsViewFilterElement> builder)
		{
			this.sqlExecuter = sqlExecuter;
			this.itemCache = itemCache;
			this.builder = builder;
		}

		public IList<IViewFilter> LoadAllRoomGroupTypeViewFilters()
		{
			// An empty cache gives an empty list, not null.
			IList<IViewFilter> viewFilters = new List<IViewFilter>();

			var roomGroupTypes = this.itemCache.Items<RoomGroupType>();

			if (roomGroupTypes.IsNullOrEmpty())
			{
				return viewFilters;
			}

			roomGroupTypes.ForEach(roomGroupType =>
			{
				// Runs one element query per room group type.
				IList<IViewFilterElement> filterElements = this.builder.Filter(f => f.Where(e => e.FilterName).IsEqualTo(roomGroupType.Name)).Get().Cast<IViewFilterElement>().ToList();
				IViewFilter viewFilter = new ViewFilter(roomGroupType.Name, filterElements);

				viewFilters.Add(viewFilter);
			});

			return viewFilters;
		}

		public bool UpdateViewFilter(IViewFilter oldViewFilter, IViewFilter newViewFilter)
		{
			if (oldViewFilter == null || newViewFilter == null)
			{
				return false;
			}

			// deleteSb gathers an AND NOT clause for each element that the new filter shares with
			// the old, so those rows survive the DELETE. insertSb gathers a VALUES tuple for each
			// element that is new.
			var deleteSb = new StringBuilder();
			var insertSb = new StringBuilder();

			newViewFilter.FilterElements.ForEach(fe =>
			{
				// Example: old {A, B}, new {B, C}. B adds an exclusion, C adds an insert tuple.
				// The result deletes every row of the type except B, then inserts C.
				if (oldViewFilter.IsElementIncluded(fe))
				{
					deleteSb.Append("AND NOT (flag_no = " + ToSqlLiteral(fe.FlagNumber) + " AND group_no = " + ToSqlLiteral(fe.GroupNumber) + " AND group_element_no = " + ToSqlLiteral(fe.GroupElementNumber) + ") ");
				}
				else
				{
					if (insertSb.Length > 0)
					{
						insertSb.Append(", ");
					}

					insertSb.Append("(" + ToSqlLiteral(fe.FlagNumber) + ", " + ToSqlLiteral(fe.GroupNumber) + ", " + ToSqlLiteral(fe.GroupElementNumber) + ", " + ToSqlLiteral(newViewFilter.Name) + ") ");
				}
			});

			// Runs even with no exclusions, which removes every row of this type; the type comes
			// from the new filter's name.
			sqlExecuter.ExecuteNonQuery(
				$"DELETE FROM rfp_zone_view WHERE type = :filter_name {deleteSb};",
				new ParamDictionary
				{
					{ "filter_name", newViewFilter.Name }
				});

			// The INSERT is skipped when every element already existed.
			if (insertSb.Length > 0)
			{
				sqlExecuter.ExecuteNonQuery($"INSERT INTO rfp_zone_view (flag_no, group_no, group_element_no, type) VALUES {insertSb};");
			}

			// Returns true whenever both filters are non-null; the results of the two statements
			// are not checked.
			return true;
		}

		private static string ToSqlLiteral(object value)
		{
			// Quotes the value and doubles any single quote: 7 becomes '7' and a'b becomes 'a''b';
			// a null object converts to an empty string, giving ''.
			return "'" + Convert.ToString(value).Replace("'", "''") + "'";
		}
	}
}
