// An example that plays the native ArchiCAD add-on's part (not in the tree; its bridge is 016's Module1): it hands
// the add-in the host and add-on versions and the main window, creates GaltenixHandler as the bridge does, and calls
// IGaltenixHandler methods as the add-on's menu does.
// Usage: ArchiCadHost.exe [login] ("login" opens the log-in window, then asks again).
// GaltenixHandler's static constructor makes the WPF dialog service, so this runs where WPF does (Windows), not under Mono.
using System;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Configuration;

namespace ArchiCadHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			ArchicadConfiguration.CurrentAcVersion = "23.0";
			ArchicadConfiguration.CurrentAcWindowHandle = IntPtr.Zero;
			AddOnConfiguration.CurrentAddOnVersion = "1.0";
			IGaltenixHandler handler = new GaltenixHandler();

			Console.WriteLine("Logged in: " + handler.IsLoggedIn());
			if (args.Length > 0 && args[0] == "login")
			{
				handler.OpenLoginDialog(out var isConnected, out var errMsg);
				Console.WriteLine("Log-in: " + isConnected + " " + errMsg);
			}

			Console.WriteLine("Room configuration: " + (handler.TryGetRoomConfigName(out var roomConfig) ? roomConfig : "(none)"));
			Console.WriteLine("Object configuration: " + (handler.TryGetObjectConfigName(out var objectConfig) ? objectConfig : "(none)"));
			Console.WriteLine("Linked room of a zone: " + (handler.TryGetLinkedRoomInfo(Guid.Empty.ToString(), out var isLinked, out var roomInfo, out var error) ? isLinked.ToString() : error));
			return 0;
		}
	}
}
