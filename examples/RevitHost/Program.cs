// An example that plays Revit's part (the host, through the stand-in in stubs/RevitAPI and stubs/RevitAPIUI):
// it loads the plug-in class the installer's .addin manifest names, starts it through IExternalApplication.OnStartup,
// opens a document, presses one ribbon button as Revit does (the button's availability class first, then its
// command class through IExternalCommand.Execute) and shuts the plug-in down.
// Usage: RevitHost.exe [button name] (default "Log out"; "Log in" shows the log-in window).
// The plug-in's ribbon images are WPF ImageSource fields, so this runs where WPF does (Windows), not under Mono.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			var buttonName = args.Length > 0 ? args[0] : "Log out";
			var application = new Application();
			var host = new UIControlledApplication(new ControlledApplication(application));

			var pluginAssembly = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Torvoza.Galtenix.Revit.dll"));
			var plugin = (IExternalApplication)pluginAssembly.CreateInstance("Torvoza.Galtenix.Revit.GaltenixRevitPlugin");
			Console.WriteLine("OnStartup: " + plugin.OnStartup(host));

			var document = new Document(application, "Example");
			var uiApplication = new UIApplication(application, host);
			uiApplication.ActiveUIDocument = new UIDocument(document, uiApplication);
			host.ControlledApplication.RaiseDocumentOpened(document);

			var buttons = new List<PushButton>();
			foreach (var panel in host.GetRibbonPanels(Languages.Language.GetLang("LANG_GALTENIX")))
				foreach (var item in panel.GetItems())
					buttons.AddRange(item is PulldownButton pulldown ? pulldown.GetItems().OfType<PushButton>() : new[] { item as PushButton });
			foreach (var b in buttons.Where(b => b != null))
				Console.WriteLine("Ribbon: " + b.Name + " -> " + b.ClassName);

			var button = buttons.First(b => b != null && b.Name == buttonName);
			var assembly = Assembly.LoadFrom(button.AssemblyName);
			if (button.AvailabilityClassName != null
				&& !((IExternalCommandAvailability)assembly.CreateInstance(button.AvailabilityClassName)).IsCommandAvailable(uiApplication, new CategorySet()))
			{
				Console.WriteLine(button.Name + ": not available");
			}
			else
			{
				var message = string.Empty;
				var result = ((IExternalCommand)assembly.CreateInstance(button.ClassName)).Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
				Console.WriteLine(button.Name + ": " + result + " " + message);
			}

			host.ControlledApplication.RaiseDocumentClosing(document);
			Console.WriteLine("OnShutdown: " + plugin.OnShutdown(host));
			return 0;
		}
	}
}
