/*
 * Standard room log record manager whose WindowCache override returns the project's room surface
 * treatment window cache.
 */
using Vo.Library;
using soltaDex;
using System.ServiceModel;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	public class LogRecordManagerSimpleStdRoomRSTLogs : LogRecordManagerSimpleStdRoomLogs
	{
        public LogRecordManagerSimpleStdRoomRSTLogs(Project oProject) : base(oProject)
        {
        }

		public override WindowCache WindowCache
		{
			get
			{
				return oProject.RoomSurfaceTreatmentWindowCache;
			}
		}
	}
}
