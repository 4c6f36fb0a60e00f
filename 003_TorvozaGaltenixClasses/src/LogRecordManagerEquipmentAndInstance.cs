/*
 * Combines two log managers, equipment in room and room instance data, for one equipment list type
 * into a single multiple-log manager. The manager uses the project's article instance window cache
 * and reads its actions from a fixed log table.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Domain.DynGui;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerEquipmentAndInstance	: LogRecordManagerMultipleLogs {
		public override WindowCache WindowCache {
			get {
				return oProject.ArticleInstanceWindowCache;
			}
		}

		public override string LogTableToGetActionsFrom {
			get {
				return "log_article_room_quantity_actions";
			}
		}


		/// <summary>
		/// Returns the inherited cLogViewSubType field as the manager's display text.
		/// </summary>
		public  override string  ToString	
		() {
			var result	
			=cLogViewSubType;
			return result;
		}
		        /// <summary>The item list's equipment and instance logs of the project, narrowed to the list.</summary>
        public LogRecordManagerEquipmentAndInstance(Project oProject, Domain.EquipmentListType oListType) : base(oProject)
        {
            // Both child managers receive the same project and list type, so the two logs are
            // narrowed to the same list.
            Logs = new LogRecordManager[] { new LogRecordManagerEquipmentInRoom(oProject, oListType), new LogRecordManagerRoomInstanceData(oProject, oListType) };
        }

	}
}
