/*
 * Shows a room's equipment by extending the abstract room-equipment list window with extra
 * columns. AddSpecialColumn adds, in order, an existing-quantity column, dynamic occurrence-data
 * columns from the article instance cache, and specification columns from the article type cache.
 * LoadFromItem returns false for a null room, and Load simply defers to the base class.
 */
using System;
using System.Linq;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vulcan;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Graph.Model;

namespace renraVo
{
    public class RoomEquipmentInRFPListWindow : AbstractRoomEquipmentInRFPListWindow
    {
        protected __Usual oHandler;
        public RoomEquipmentInRFPListWindow(__Usual oOwner, __Usual oProject, __Usual oEventHandler = default(__Usual))
            : base(new Vulcan.__Usual[] { oOwner, oProject })
        {
            // The event handler is optional and defaults to an empty usual.
            this.oHandler = oEventHandler;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void AddSpecialColumn(params __Usual[] a)
        {
            oListWindow.AddSimpleColumn(
                             Languages.Language.GetLang("LANG_EXSITING_QUANTITY") + ":",
                             new __Symbol("EXISTINGQUANTITY"),
                             8, "N", 4);
            // Add the dynamic columns
            string cDynColumnsPattern = "occurrence_data {0} ON (ps.id = {0}.occurrence_id AND {0}.flag_no = ? AND {0}.group_no = ? AND {0}.group_element_no = ? AND {0}.field_no = ?) ";
            // Each dynamic column fills {0} in the pattern with its own alias, giving one
            // occurrence_data join per column that is matched on ps.id. The four ? placeholders
            // take the column's flag, group, group element and field numbers.
            __Array aX = DynamicDBRecordColumnBuilder.Build(oProject.ArticleInstanceWindowCache, cDynColumnsPattern, new __Symbol("GETDYNDATA"), "ad");
            oListWindow.AddColumns(aX);

            // Finish off with info from the Article Type window (size, stc etc)

            aX = OccurrenceSpecColumn.Build(oProject.ArticleTypeWindowCache);
            // These columns are added after the dynamic ones, so they always come last in the
            // list.
            oListWindow.AddColumns(aX);
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
        public virtual __Usual ListViewSelectionChanged(params __Usual[] a)
        {
            __Usual Result = (__Usual)true;



            if (a != null && a.Length > 0)
            {
                __Usual oEvent = a[0];

            }


            return Result;
        }

        public override bool LoadFromItem(AbstractRoom oRoom, bool lForceReload)
        {
            // A null room is rejected here without calling the base, so the base never sees null.
            return (oRoom != null) ? base.LoadFromItem(oRoom, lForceReload) : false;
        }

        public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            bool Result = base.Load(oFieldDataManager, lForceReload);
            return Result;
        }
    }
}
