/*
 * Builds the assembly file-name list used for reflection by taking ArchicadConfiguration's shared
 * names and appending this add-on's own DLL. It also holds the add-on version string, which
 * callers set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;
using Ninject;
using Ninject.Modules;
using Desktop.Common.Configuration;
using Desktop.Articles.Configuration;
using Frontend.Infrastructure.DI;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using AddIns;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Configuration
{
	public static class AddOnConfiguration
	{
		public static string[] AssembliesToLoad
		{
			get
			{
				var namesOfOtherAssembliesToReflect = new List<string>(ArchicadConfiguration.NamesOfAssembliesToReflect);
				// The name comes from the assembly holding this class, so an assembly named Addon
				// yields "Addon.dll", the 14th entry after the 13 shared names.
				string currentDllFile = Assembly.GetExecutingAssembly().GetName().Name + ".dll";
				namesOfOtherAssembliesToReflect.Add(currentDllFile);
				return namesOfOtherAssembliesToReflect.ToArray();
			}
		}

		public static string CurrentAddOnVersion { get; set; }
	}
}
