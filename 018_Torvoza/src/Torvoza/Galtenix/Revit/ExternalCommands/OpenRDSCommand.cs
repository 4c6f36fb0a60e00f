/*
 * Asks a separate running application, over a named-pipe WCF channel, to open the RDS for the room
 * or room template linked to the selected spatial element. On success it brings that process's
 * main window to the front. A missing login, selection or link each ends early with a message but
 * a Succeeded result. Connection problems are caught and shown as localized messages instead of
 * reaching the base command's error handler.
 */
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.WCF;
using Torvoza.Wpf;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class OpenRDSCommand : GaltenixCommand
	{
		protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
		{
			if (ProjectBase.CurrentInstance == null)
			{
				if (!GaltenixRevitPlugin.Plugin.Login(true))
				{
					return Result.Cancelled;
				}
			}

			var room =
				RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<SpatialElement>().
					FirstOrDefault();

			if (room == null)
			{
				TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_PLEASE_SELECT_A_ROOM_OF_SPACE_TO_OPEN_RDS_FOR"));
				return Result.Succeeded;
			}

			var linkedRoom = room.GetLinkedPrisatraItem(data);

			// A linked item that is neither a Room nor a RoomTemplate is treated the same as no
			// link.
			if (linkedRoom == null || !(linkedRoom is Domain.Room || linkedRoom is Domain.RoomTemplate))
			{
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_SELECT_ROOM_SPACE_IS_NOT_LINKED_TO_ROOM_TEMPLATE_IN_GALTENIX"));

				return Result.Succeeded;
			}

			var channelFactory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
			var openRdsProxy = channelFactory.CreateChannel();

			try
			{
				int processId;
				string message;
				bool success;

				// A template is opened by its standard-room id and a room by its room id. Both
				// casts go through AbstractRoom to read the shared Id.
				if (linkedRoom is Domain.RoomTemplate)
				{
					success = openRdsProxy.TryOpenRDSByStandardRoomId(((Domain.AbstractRoom)linkedRoom).Id, out processId, out message);
				}
				else
				{
					success = openRdsProxy.TryOpenRDSByRoomId(((Domain.AbstractRoom)linkedRoom).Id, out processId, out message);
				}

				if (success == false)
				{
					TaskDialog.Show("galteNix Revit Plugin", message);
				}
				else
				{
					// processId names the process that opened the RDS; its main window handle is
					// activated.
					WpfUtil.SwitchToThisWindow(Process.GetProcessById(processId).MainWindowHandle, true);
				}

				channelFactory.Close();
			}
			catch (EndpointNotFoundException)
			{
                // No listener on the pipe means the other application is not running.
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_APPLICATION_IS_NOT_OPEN"));
			}
			catch (System.TimeoutException)
			{
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
			}
			catch (FaultException)
			{
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
			}
			catch (CommunicationException)
			{
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
			}

			return Result.Succeeded;
		}
	}
}
