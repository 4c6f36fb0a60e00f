/*
 * Reports whether a Revit product is installed: it loads RevitPluginInstaller.dll from next to the
 * running assembly and reads a property through reflection, and a missing file gives false.
 */
using System.IO;
using System.Reflection;

public class galteNixMenu : _Menu{
	private bool IsAnyRevitProductsInstalled(){
		string cPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\\\" + "RevitPluginInstaller.dll";
		if (!File.Exists(cPath))
			return false;
		
		Assembly oAssembly = Assembly.LoadFile(cPath);
		System.Type typInstaller = oAssembly.GetType("Torvoza.Galtenix.RevitPluginInstaller", false, true);
		
		bool lInstalled = false;
		
		// Any failure during the call, including a type that was not found, is caught and leaves
		// the result false.
		try {
			lInstalled = (bool)typInstaller.InvokeMember("IsAnyRevitProductInstalled", BindingFlags.GetProperty, null, typInstaller, (object[])System.Array.CreateInstance(typeof(object), 0));
		}catch{
		}
		
		return lInstalled;
	}
}
