/*
 * Base list window for rooms that depend on a standard room. FillListView consumes an open query
 * row by row, asks CanSeeEquipmentType whether each row is shown, builds a Room for each visible
 * row and stores that row's extra column data in the same position. The default hooks show every
 * row and supply no extra data. ChangeRoom only reports an error, so each usable list has to
 * override it.
 */
using System.Data.OleDb;
using System.Xml.Schema;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Domain;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Library;
using Library;
using Languages;

namespace Torvoza.Galtenix.Classes
{
    public class AbstractDependentListWindow : RoomItemListWindow
    {
        public override void ChangeRoom(StandardRoom oRoom)
        {
            // Reached only when a subclass has not overridden ChangeRoom; the list is left as it
            // was.
            global::Library.Functions.ErrorMsgBox("", "AbstractDependentListWindow:ChangeRoom() Must be overwritten by subclasses", this);
        }

        public override __Array GetExtraDataFor(Room oRoom, Vo.Library.SQLQuery oQuery)
        {
            // Default of no extra data: FillListView still appends this null for every visible
            // row, so aExtraColData stays the same length as Items.
            __Array retval = null;
            return retval;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oQueryIn" })]
        public virtual Vulcan.__Usual FillListView(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual _Returnvalue, oQueryIn;
            Vo.Library.SQLQuery oQuery;
            __Array aItemsLocal;

            oQueryIn = a.Length > 0 ? a[0] : Vulcan.__Usual._UNDEF;
            // The query is read to EOF and not closed here; the caller opens it and closes it
            // after this returns.
            oQuery = (Vo.Library.SQLQuery)(Vulcan.__Usual.ToObject(oQueryIn));
            aItemsLocal = new __Array();
            aExtraColData = new __Array();
            while (!oQuery.EOF)
            {
                if (CanSeeEquipmentType(oQuery))
                {
                    Room oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, true);
                    // The project name comes from the joined row and is stored on the room, not
                    // read through oProject.
                    oRoom.ProjectName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("project_name"));
                    // The extra data is added just before the room, so index n in aExtraColData
                    // always belongs to index n in Items.
                    VulcanRTFuncs.Functions.AAdd(aExtraColData, GetExtraDataFor(oRoom, oQuery));
                    VulcanRTFuncs.Functions.AAdd(aItemsLocal, __Usual.op_Implicit(oRoom));
                }
                oQuery.Skip(1);
            }
            // Items is replaced as a whole, so rows from an earlier room do not remain after a new
            // fill.
            Items = aItemsLocal;
            _Returnvalue = Vulcan.__Usual._NIL;
            return _Returnvalue;
        }

        public override Vulcan.__Usual CanSeeEquipmentType(Vo.Library.SQLQuery oQuery)
        {
            Vulcan.__Usual retVal = true;
            return retVal;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void AddAdditionalColumns(params Vulcan.__Usual[] a)
        {            
        }
    }
}
