/*
 * Narrows the dynamic room data log to one equipment list type. It adds joins and a condition to a
 * restriction built from the caller's, then lets the base class build the query.
 */
using System.Linq;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Domain;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerRoomInstanceData : LogRecordManagerRoomDynData
	{
        /// <summary>The project and the item list the log is narrowed to (LogViewWindowItem).</summary>
        public LogRecordManagerRoomInstanceData(Project oProject, Domain.EquipmentListType oListType) : base(oProject)
        {
            this.oListType = oListType;
        }

		#region Properties

		/// <summary>
		/// The list type whose Id is bound to av.equipment_list_type_id.
		/// </summary>
		protected Domain.EquipmentListType oListType;

        /// <summary>
        /// Uses the project's article instance window cache.
        /// </summary>
        public override WindowCache WindowCache
        {
            get
            {
                WindowCache cRes = null;
                cRes = oProject.ArticleInstanceWindowCache;
                return cRes;
            }
        }
		#endregion

		#region Methods
				
		public override GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction)
        {
            GetLogQueryInfo[] aRes;
            SearchViewWindowResult oMyRestriction;

            // Conditions are added to this new restriction built from oRestriction, not to
            // oRestriction itself.
            oMyRestriction = new SearchViewWindowResult(oRestriction);

            // Find versions for the list we want

            oMyRestriction.AddFromPart("(SELECT room_id, article_id, quantity_id, equipment_list_type_id from article_room_quantity_version group by 1,2,3,4) av "
            +"ON av.room_id = log.room AND av.article_id = log.article_id AND av.quantity_id = log.quantity_id", new __Array(new __Usual[0]));

            // The grouped subquery gives one row per room, article, quantity and list type, so
            // versions do not repeat log rows. This condition then keeps the rows for oListType.
            oMyRestriction.AddWhereCondition("AND", " av.equipment_list_type_id=? ", new __Array(new __Usual[] { oListType.Id }), "", "", "");


            // Make sure that we have article in our select parts, as it exists in
            // article_room_quantity_version only.

            oMyRestriction.AddFromPart("article a ON a.article_id = log.article_id", new __Array(new __Usual[0]));

            

            // The base adds the project filter and the value rewrites. The added FROM parts and
            // the list type condition reach it through the restriction.
            aRes = base.GetLogQuery(oMyRestriction);

            return aRes;

        }
		#endregion
	}
}
