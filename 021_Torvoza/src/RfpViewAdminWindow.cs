/*
 * Admin window for the room data sheet view types. The constructor plugs in an
 * RFPViewFilterAdminDetailWindow over the view-type table, keyed by its type column, together with
 * the RFP window cache. When the window closes, the room manager reloads its view filter.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Vo.Library;
using Vo.Library;

using Torvoza.Galtenix.ProjectLibrary;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class RfpViewAdminWindow : DynamicViewFilterAdminWindow
{
	/// <summary>VO's Init(oOwner, oProject): the room data sheet view types (rfp_view_type) and their group elements (rfp_view).</summary>
	public RfpViewAdminWindow(params Vulcan.__Usual[] args) : base(args)
	{
		InitPanes(new RFPViewFilterAdminDetailWindow(this, __Usual.op_Implicit(oProject), "rfp_view", "rfp_view_type", "type"), oProject.RFPWindowCache, "rfp_view", "rfp_view_type");
	}

    
    [ClipperCallingConvention("oE")]
    public override   __Usual  QueryClose (params __Usual[] args) 
    {
        
        
        __Usual oE = args.Length>0?args[0]:__Usual._NIL;
        // The filter is reloaded only after the base window agrees to close. If the base refuses,
        // false keeps the window open and nothing is reloaded.
        if (__Usual.ToLogical(base.QueryClose(oE)))
        {
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(__Usual.ToObject(Vulcan.__Usual.op_Implicit(oProject)))))
            {
                RoomManager oRoomManager = (RoomManager) oProject.RoomManager;
                oRoomManager.LoadRfpViewFilter();
            }
            return true;
        }
        
        return false;
        
    }
}
