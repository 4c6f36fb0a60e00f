/*
 * Shows the dynamic room data log with the project's RFP window cache, while all query and record
 * building comes from LogRecordManagerRoomDynData.
 */
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Domain;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerRoomRFP : LogRecordManagerRoomDynData
	{
        public LogRecordManagerRoomRFP(Project oProject) : base(oProject)
        {
        }

		#region Properties

        public override WindowCache WindowCache
        {
            get
            {
                WindowCache cRes = null;
                cRes = oProject.RFPWindowCache;
                return cRes;
            }
        }
        #endregion
    }
}
